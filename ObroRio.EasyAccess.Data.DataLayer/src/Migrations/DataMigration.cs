/*
 * Runs a fixed series of in-place data corrections against the database context, each step loading
 * entities, changing or removing them, and saving before the next step starts. Migrate is the
 * single entry point and sets the order: merging same-named sibling hierarchies, trimming report
 * template rows, linking people to locking plans, clearing visual signaling flags, resetting
 * cylinder defaults and renumbering grid layout columns. The steps share only the context passed
 * in. Most steps are written to be rerun: they either filter for rows that still differ or return
 * early once their work is done.
 */
using ObroRio.EasyAccess.Common.Core.Firmware;
using System;
using System.Data.Entity;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.Model.Components;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    public static class DataMigration
    {
        /// <summary>
        /// Each step calls SaveChanges itself, so a later step sees the committed results of
        /// earlier ones, and a failure leaves earlier steps saved.
        /// </summary>
        public static void Migrate(SoltaTra context)
        {
            FixDuplicateHierarchies(context);
            FixDuplicateTemplates(context);
            InitialAssignPersonsToLockingPlans(context);
            FixVisualSignaling(context);
            FixComponentDefaultValues(context);
            MigrateGridLayouts(context);
        }

        #region Fix specifical issues

        private static void MigrateGridLayouts(SoltaTra context)
        {
            // Every stored layout is rewritten, even one with no hidden columns, because
            // FixSerializedLayout returns its input unchanged in that case.
            foreach (var gridlayout in context.GridLayouts)
            {
                gridlayout.SerializedLayout = FixSerializedLayout(gridlayout.SerializedLayout);
            }
            context.SaveChanges();
        }

        private static string FixSerializedLayout(string gridlayoutSerializedLayout)
        {
            // Example: columns with VisibleIndex 0, 2, -1 and -1 give a highest index of 2, so the
            // two -1 columns become 3 and then 4, in document order.
            int highestindex = GetHighestVisibleIndex(gridlayoutSerializedLayout);
            return ReplaceAllNegativeVisibleIndex(gridlayoutSerializedLayout, highestindex);
        }

        private static string ReplaceAllNegativeVisibleIndex(string gridlayoutSerializedLayout, int highestindex)
        {
            // The string is searched again after every single replacement, so the loop ends only
            // when no -1 index remains. Each pass takes the next number above the highest index.
            while (gridlayoutSerializedLayout.Contains("VisibleIndex=\"-1\""))
            {
                highestindex++;
                // The count argument of 1 replaces only the first match, which gives each hidden
                // column its own distinct index.
                gridlayoutSerializedLayout = new Regex(Regex.Escape("VisibleIndex=\"-1\"")).Replace(gridlayoutSerializedLayout, "VisibleIndex=\"" + highestindex + "\"", 1);
            }
            return gridlayoutSerializedLayout;
        }

        private static int GetHighestVisibleIndex(string serializedLayout)
        {
            // Only direct Column children of the root element are read. Parsing throws on text
            // that is not well-formed XML.
            var xDoc = XElement.Parse(serializedLayout);
            var indexes = new System.Collections.Generic.List<int>();
            foreach (var col in xDoc.Elements("Column"))
            {
                const string tag = "VisibleIndex";
                // The explicit int conversion throws when a Column has no VisibleIndex attribute.
                // Max below throws when there are no Column elements.
                indexes.Add((int)col.Attribute(tag));
            }

            return indexes.Max();
        }

        private static void FixComponentDefaultValues(SoltaTra context)
        {
            // Only the two cylinder types are touched. Their transaction limit is raised or
            // lowered to match their maximum.
            foreach (var ec in context.ElectronicComponents.Where(c => c.TransactionLimit != c.MaxTransactionLimit && (c.TypeId == (int) ComponentType.CylinderStandard || c.TypeId == (int) ComponentType.CylinderAdvanced)))
            {
                ec.TransactionLimit = ec.MaxTransactionLimit;
            }

            // Both log counts are set to 5 on the same cylinder types, and only where the value
            // still differs.
            foreach (var ec in context.ElectronicComponents.Where(c => c.LogBatteryStatusCount != 5 && (c.TypeId == (int) ComponentType.CylinderStandard || c.TypeId == (int) ComponentType.CylinderAdvanced)))
            {
                ec.LogBatteryStatusCount = 5;
            }

            foreach (var ec in context.ElectronicComponents.Where(c => c.LogTransactionsCount != 5 && (c.TypeId == (int) ComponentType.CylinderStandard || c.TypeId == (int) ComponentType.CylinderAdvanced)))
            {
                ec.LogTransactionsCount = 5;
            }

            // The electronic components of each airport or hotel plan take that plan's summer
            // time setting; components of other plans are left unchanged.
            foreach (var lockingplan in context.Lockingplans.Where(lp => lp.PhilosophyId == Model.LockingPlans.MediaPhilosophy.FocusProSmall || lp.PhilosophyId == Model.LockingPlans.MediaPhilosophy.FocusProBig))
            {
                foreach (var ec in context.ElectronicComponents.Where(ec => ec.LockingplanId == lockingplan.Id && ec.SummerTime != lockingplan.Summertime))
                {
                    ec.SummerTime = lockingplan.Summertime;
                }
            }
            context.SaveChanges();
        }

        /// <summary>
        /// In some databases duplicate Hierarchies and FloorPlans exist (to find them is very tricky)
        /// This procedure removes them and assigns references to the remaining ones, starting at the root
        /// </summary>
        private static void FixDuplicateHierarchies(SoltaTra context)
        {
            // Hierarchies are grouped by locking plan, so same-named roots in different plans are
            // never merged. Including the parent chain loads the Parent references that the root
            // test relies on.
            var l = context.Hierarchies.Include(h => h.Parent.Parent.Parent).GroupBy(h => h.LockingplanId);
            foreach (var g in l)
            {
                var gc = g.ToList();
                // This query is lazy, so CleanHierarchy evaluates it against the list as loaded.
                var roots = gc.Where(h => h.Parent == null);
                CleanHierarchy(roots, gc, context);
            }
            context.SaveChanges();
        }

        private static void CleanHierarchy(System.Collections.Generic.IEnumerable<ObroRio.EasyAccess.Data.Model.Components.Hierarchy> current, System.Collections.Generic.List<ObroRio.EasyAccess.Data.Model.Components.Hierarchy> all, ObroRio.EasyAccess.Data.DataLayer.Contexts.SoltaTra context)
        {
            // Siblings at one level are grouped by Name, and the first of each group survives.
            // Example: roots A, A and B keep the first A and B, and the second A is merged into
            // the first.
            foreach (var name in current.GroupBy(h => h.Name))
            {
                var hList = name.ToList();
                var keep = hList[0];
                foreach (var hierarchy in hList.Skip(1))
                {
                    // Children are moved to the kept node in the in-memory list as well, so the
                    // recursive call below finds them under keep.Id and can merge their own
                    // duplicates.
                    foreach (var ch in all.Where(h => h.ParentId == hierarchy.Id))
                    {
                        ch.ParentId = keep.Id;
                        ch.Parent = keep;
                    }
                    // Entry points, ELM devices and floor plans that point at the duplicate are
                    // moved to the kept node before the duplicate is removed.
                    foreach (var ep in context.EntryPoints.Where(ep => ep.HierarchyId == hierarchy.Id))
                    {
                        ep.HierarchyId = keep.Id;
                    }
                    foreach (var e in context.ElmDevices.Where(e => e.HierarchyId == hierarchy.Id))
                    {
                        e.HierarchyId = keep.Id;
                    }
                    foreach (var fp in context.FloorPlans.Where(fp => fp.HierarchyId == hierarchy.Id))
                    {
                        fp.HierarchyId = keep.Id;
                    }
                    context.Hierarchies.Remove(hierarchy);
                }
                // The recursion follows only the kept nodes, and that set already includes any
                // children moved from removed duplicates.
                CleanHierarchy(all.Where(h => h.ParentId == keep.Id), all, context);
            }
        }

        private static void FixDuplicateTemplates(SoltaTra context)
        {
            // Ordered by Id, the first 48 template texts, 2 report definitions and 1 template are
            // kept, and every later row is deleted.
            var dups1 = context.ReportTemplatesTexts.OrderBy(rtt => rtt.Id).AsQueryable().Skip(48).AsEnumerable().ToList();
            dups1.ForEach(rtt => context.ReportTemplatesTexts.Remove(rtt));

            var dups2 = context.ReportDefinitions.OrderBy(rd => rd.Id).AsQueryable().Skip(2).AsEnumerable().ToList();
            dups2.ForEach(rd => context.ReportDefinitions.Remove(rd));

            var dups3 = context.ReportTemplates.OrderBy(rt => rt.Id).AsQueryable().Skip(1).AsEnumerable().ToList();
            dups3.ForEach(rt => context.ReportTemplates.Remove(rt));
            context.SaveChanges();
        }

        private static void InitialAssignPersonsToLockingPlans(SoltaTra context)
        {
            // If any person is already linked to a locking plan, the whole step is skipped, so it
            // runs only once.
            if (context.People.Any(p => p.LockingPlans.Any()))
            {
                return; // indicates that hotel and airport lockingplans were already assigned and not bothering to split them again
            }
            var ql = from p in context.People
                     where p.AssignedMedia.Any()
                     select new { person = p, lockingPlans = p.AssignedMedia.Select(m => m.Lockingplan).Distinct() };
            foreach (var x in ql)
            {
                // The collection may not be initialized, so it is created before plans are added.
                if (x.person.LockingPlans == null)
                {
                    x.person.LockingPlans = new System.Collections.Generic.List<ObroRio.EasyAccess.Data.Model.LockingPlans.Lockingplan>();
                }
                foreach (var l in x.lockingPlans)
                {
                    x.person.LockingPlans.Add(l);
                }
            }
            context.SaveChanges();
        }

        private static void FixVisualSignaling(SoltaTra context)
        {
            // The null check is needed before StartsWith. Matching components lose both the
            // capability flag and the setting itself.
            context.ElectronicComponents.Where(ec => ec.SwVersion != null && (ec.SwVersion.StartsWith("DH") || ec.SwVersion.StartsWith("DG") || ec.SwVersion.StartsWith("DK"))).ToList().ForEach(ec =>
            {
                ec.HasVisualSignalingFunction = false;
                ec.VisualSignaling = false;
            });
            context.SaveChanges();
        }
        #endregion
    }
}
