/*
 * Builds a path of references, each a reference path with an optional id, kept in the order
 * AddPartToPath adds them; ToString joins each part's own text with dots, and an empty path gives
 * an empty string.
 */
namespace ObroRio.EasyAccess.Common.Services
{
    using System.Collections.Generic;
    using System.Linq;

    public class JobTriggeringModification
    {
        private readonly ICollection<ModificationPathPart> modificationPath;

        public JobTriggeringModification()
        {
            this.modificationPath = new List<ModificationPathPart>(); 
        }

        public ICollection<ModificationPathPart> ModificationPath
        {
            get { return this.modificationPath; }
        }

        public void AddPartToPath(string referencePath, int? id)
        {
            this.modificationPath.Add(new ModificationPathPart { ReferencePath = referencePath, ReferenceId = id });
        }

        public override string ToString()
        {
            return string.Join(".", this.modificationPath.Select(mp => mp.ToString()).ToList());
        }
    }
}
