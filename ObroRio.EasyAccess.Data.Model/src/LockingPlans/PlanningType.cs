namespace ObroRio.EasyAccess.Data.Model.LockingPlans
{
    using System.Linq.Expressions;
    using Common;

    /// <summary>
    /// Planning type.
    /// </summary>
    public class PlanningType : LocalizationKeyCodeTable
    {
        /// <summary>
        /// Roompan.
        /// </summary>
        public const int Roomplan = 1;

        /// <summary>
        /// ConceptPlan.
        /// </summary>
        public const int ConceptPlan = 2;

        /// <summary>
        /// SeriesPlan.
        /// </summary>
        public const int SeriesPlan = 3;
    }
}
