/*
 * Builds navigation filters the way the screens compose them and asks each whether an entry shows
 * for a mocked context. The Context helper turns a philosophy, a licence flag, a SeaNet flag and a
 * view name into an INavigationFilterContext. Each test compares CheckVisible over contexts that
 * differ in one of these.
 */
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Presentation.Common.Navigation.Filter;
using Xunit;

namespace EasyAccess.Tests.Presentation
{
    /// <summary>
    /// Navigation entries and ribbon groups show by the filters they are built with: the locking
    /// plan's philosophy, the licence, the SeaNet variant and the view shown.
    /// </summary>
    public class NavigationVisibilityTests
    {
        /// <summary>
        /// Unset arguments give a non-professional licence, the non-SeaNet variant and no view
        /// name. The licence is a mock of its own, so the licence filter's predicate reads IsPro
        /// from it.
        /// </summary>
        private static INavigationFilterContext Context(Philosophy philosophy, bool isPro = false, bool isSeaNet = false, string viewName = null)
        {
            var licence = new Mock<ILicenseInfo>();
            licence.Setup(l => l.IsPro).Returns(isPro);
            var context = new Mock<INavigationFilterContext>();
            context.Setup(c => c.Philosophy).Returns(philosophy);
            context.Setup(c => c.License).Returns(licence.Object);
            context.Setup(c => c.IsSeaNet).Returns(isSeaNet);
            context.Setup(c => c.ViewName).Returns(viewName);
            return context.Object;
        }

        [Fact]
        public void EntryOfOnePhilosophyAndLicence_ShowsOnlyWhenBothAgree()
        {
            // As the ELM list is built: one philosophy and the professional licence.
            var elm = new AndNavigationFilter(new PhilosophyNavigationFilter(Philosophy.FocusPro), new LicenseNavigationFilter(l => l.IsPro));

            Assert.True(elm.CheckVisible(Context(Philosophy.FocusPro, isPro: true)));
            // The And filter fails as soon as one part fails: here the licence, and on the next
            // line the philosophy.
            Assert.False(elm.CheckVisible(Context(Philosophy.FocusPro, isPro: false)));
            Assert.False(elm.CheckVisible(Context(Philosophy.Standard, isPro: true)));
        }

        [Fact]
        public void EmptyPhilosophyList_ShowsEverywhere_WhileEmptyViewList_ShowsNowhere()
        {
            var anyPlan = new PhilosophyNavigationFilter();
            var noView = new ViewNameNavigationFilter();
            var gridGroup = new ViewNameNavigationFilter("MediaGrid", "PeopleGrid");

            Assert.True(anyPlan.CheckVisible(Context(Philosophy.Foreign)));
            // A view-name filter built with no names matches no view, the reverse of the empty
            // philosophy filter above.
            Assert.False(noView.CheckVisible(Context(Philosophy.Foreign, viewName: "MediaGrid")));
            Assert.True(gridGroup.CheckVisible(Context(Philosophy.Foreign, viewName: "PeopleGrid")));
            // View names are matched with case, so "mediagrid" does not match "MediaGrid".
            Assert.False(gridGroup.CheckVisible(Context(Philosophy.Foreign, viewName: "mediagrid")));
        }

        [Fact]
        public void SeaNetEntries_ShowOnlyInTheSeaNetVariant()
        {
            // VisibleNavigationFilter lets both contexts below through, so the result follows
            // IsSeaNet alone.
            var seaNet = new AndNavigationFilter(new SeaNetNavigationFilter(), new VisibleNavigationFilter());

            Assert.True(seaNet.CheckVisible(Context(Philosophy.Standard, isSeaNet: true)));
            Assert.False(seaNet.CheckVisible(Context(Philosophy.Standard, isSeaNet: false)));
        }
    }
}
