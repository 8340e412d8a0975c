namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Represents a part of a modification path.
    /// </summary>
    public class ModificationPathPart
    {
        public string ReferencePath { get; set; }
        public int? ReferenceId { get; set; }

        public override string ToString()
        {
            // The trailing dot lets several parts be concatenated straight into one path; a null
            // ReferenceId shows as empty, giving Ref<path,>.
            return $"Ref<{ReferencePath},{ReferenceId}>.";
        }
    }
}
