/*
 * Wraps one medium as a row in a reorder list. Id, plan id, designation code and designation name
 * read straight through from the medium; the designation fields cast it to ForeignMedium.
 * OrderNumber is a separate editable copy, seeded from the medium's order number in the
 * constructor and never written back here. OriginalOrderNumber keeps reading the medium's own
 * value, so comparing the two shows whether a row was moved.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Common.Core.Exceptions;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using ObroRio.EasyAccess.Common.Core.Philosophy;


namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Foreign
{
    [PhilosophySpecific(Philosophy.Foreign)]
    public class MediumItemForReorder : ViewModelBase
    {
        #region fields

        /// <summary>
        /// Fixed at construction and never null, because the constructor rejects null.
        /// </summary>
        private readonly Medium medium;

        /// <summary>
        /// Working order value for the list. It starts equal to the medium's OrderNumber.
        /// </summary>
        private int orderNumber;
        public Medium Medium { get { return medium; } }
        #endregion

        #region properties
        public int Id
        {
            get { return medium.Id; }
        }

        public int LockingPlanId
        {
            get { return medium.LockingplanId; }
        }

        public string DesignationCode
        {
            get
            {
                // Casts on every read, so a medium that is not a ForeignMedium throws
                // InvalidCastException here.
                ForeignMedium foreignMedium = (ForeignMedium) medium;
                return foreignMedium.ForeignDesignationCode;
            }
        }

        public string DesignationName
        {
            get
            {
                ForeignMedium foreignMedium = (ForeignMedium) medium;
                return foreignMedium.ForeignDesignationName;
            }
        }

        public int OriginalOrderNumber
        {
            get
            {
                ForeignMedium foreignMedium = (ForeignMedium) medium;
                // Reads the medium each time. It differs from OrderNumber only after OrderNumber
                // has been changed, unless the medium itself is modified.
                return foreignMedium.OrderNumber;
            }
        }

        public int OrderNumber
        {
            get { return orderNumber; }
            // MvvmLight's Set stores the value and raises PropertyChanged only when it differs
            // from the current one.
            set { Set(() => OrderNumber, ref orderNumber, value); }
        }

        #endregion

        #region constructor
        public MediumItemForReorder(Medium medium)
        {
            if (medium == null) throw new ArgumentNullException("medium");

            this.medium = medium;

            // The cast here means a non-foreign medium fails during construction rather than
            // later.
            ForeignMedium foreignMedium = (ForeignMedium)medium;
            orderNumber = foreignMedium.OrderNumber;


        }
        #endregion

       
    }

}
