namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    /// <summary>
    /// One changed property of a <see cref="ModifiedEntity"/>, with its value before and after the
    /// import step.
    /// </summary>
    public class ModifiedEntityChange
    {
        public ModifiedEntityChange(string propertyName, object originalValue, object currentValue)
        {
            PropertyName = propertyName;
            OriginalValue = originalValue;
            CurrentValue = currentValue;
        }

        public string PropertyName { get; private set; }

        public object OriginalValue { get; private set; }

        public object CurrentValue { get; private set; }
    }
}
