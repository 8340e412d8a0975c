namespace ObroRio.EasyAccess.Common.Core.Philosophy
{
    using System;

    /// <summary>
    /// Marks a class as the implementation to use for the listed philosophies only; the modules
    /// read <see cref="Philosophies"/> when they register it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class PhilosophySpecificAttribute : Attribute
    {
        public PhilosophySpecificAttribute(params Philosophy[] philosophies)
        {
            this.Philosophies = philosophies ?? new Philosophy[0];
        }

        public Philosophy[] Philosophies { get; private set; }
    }
}
