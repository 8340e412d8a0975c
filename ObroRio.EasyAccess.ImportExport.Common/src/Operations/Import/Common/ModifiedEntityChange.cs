namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    /// <summary>
    /// One changed property of a <see cref="ModifiedEntity"/>, with its value before and after the
    /// import step.
    /// </summary>
    public class ModifiedEntityChange
    {
        public ModifiedEntityChange(string propertyName, object oldValue, object newValue)
        {
            PropertyName = propertyName;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string PropertyName { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }
}
