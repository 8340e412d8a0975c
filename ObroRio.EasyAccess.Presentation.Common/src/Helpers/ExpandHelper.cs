/*
 * Cancels a DevExpress grid row expand request by marking it not allowed and handled, then runs an
 * optional callback. Either argument may be null.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Helpers
{
    using DevExpress.Xpf.Grid;
    using System;

    public static class ExpandHelper
    {
        public static void RefuseExpandAction(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            if (args != null)
            {
                args.Allow = false;
                args.Handled = true;
            }

            if (doneCallback != null)
            {
                doneCallback();
            }
        }
    }
}
