/*
 * Tree item view model that wraps a Hierarchy entity for editing. The editable flag is fixed at
 * construction. When it is false, writes to Name and ParentTreeId are silently ignored.
 * OnSetEntity copies the entity's Id and parent Id into TreeId and parentTreeId without invoking
 * the owner's callback. A later change of ParentTreeId calls the updateEntitiesParents callback,
 * if one was given, so the owner can rebuild parent links.
 */
using System;
using System.Linq.Expressions;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
  public class HierarchyEditItemViewModel : EntityValidatingViewModel<Hierarchy>
  {
    public bool IsEditable
    {
      get
      {
        return isEditable;
      }
      private set
      {
        isEditable = value;
        RaisePropertyChanged(() => IsEditable);
      }
    }

    public int TreeId { get; set; }

    private bool isEditable;
    private readonly Action updateEntitiesParents;
    private int parentTreeId;

    public int ParentTreeId
    {
      get
      {
        return parentTreeId;
      }
      // This setter raises no PropertyChanged; it relies on the owner's callback instead.
      set
      {
        if(!isEditable)
        {
          return;
        }

        parentTreeId = value;
        UpdateEntityParent();
      }
    }


    public string Name
    {
      get { return Entity.Name; }
      set
      {
        if(!isEditable)
        {
          return;
        }

        // Written straight to the entity, so the change is part of what gets saved.
        Entity.Name = value;
        RaisePropertyChanged(() => Name);
      }
    }

    public HierarchyEditItemViewModel(IEntityValidator<Hierarchy, int> validator, bool isEditable, Action updateEntitiesParents)
      : base(validator)
    {
      this.isEditable = isEditable;
      this.updateEntitiesParents = updateEntitiesParents;
    }

    private void UpdateEntityParent()
    {
      if(updateEntitiesParents == null)
      {
        return;
      }

      updateEntitiesParents();
    }

    protected override void OnSetEntity(Hierarchy newEntity)
    {
      base.OnSetEntity(newEntity);

      TreeId = newEntity.Id;
      // A Hierarchy with a null ParentId gets 0 here. Assigning the field instead of the property
      // keeps the parent-update callback from firing while the entity loads.
      parentTreeId = newEntity.ParentId ?? 0;
    }
  }
}
