/*
 * Groups a locking plan's PhilosophyId into one of four Philosophy values, with two ids for most
 * groups. For example, ids 2 and 4 both give Focus.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using System;

namespace ObroRio.EasyAccess.Data.DataLayer.ModelExtensions
{
    public static class LockingplanExtensions
    {
        public static Philosophy GetPhilosophy(this Lockingplan lp)
        {
            switch (lp.PhilosophyId)
            {
                case 1:
                case 3:
                    return Philosophy.Standard;
                case 2:
                case 4:
                    return Philosophy.Focus;
                case 5:
                case 6:
                    return Philosophy.FocusPro;
                case 7:
                    return Philosophy.Foreign;
                default:
                    // Any id outside 1 to 7, including an unset 0, throws instead of returning a
                    // default philosophy.
                    throw new Exception("Locking plan is not initialized.");
            }
        }
    }
}
