using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.AutoConnection
{
    public partial class AutoConnectionUtilities
    {
        /// <summary>
        /// Finds the joints between the described elements. Each linear element gets a zone at its
        /// start and one at its end (a box of half size ModuleFunctions.DefaultZoneLimits around the
        /// end point); zones whose boxes overlap join one group, and an end that lies on another
        /// element's segment brings that element's line zone into the group. Only groups holding
        /// zones of two or more elements are returned, each sorted by zone kind; null descriptors
        /// keep their index free. Returns the number of groups.
        /// </summary>
        public static unsafe int Group(AutoConnectionDescriptor[] descriptors, ref ZoneResult[][] groups)
        {
            double limits = ModuleFunctions.DefaultZoneLimits;
            var zones = new List<(int desc, ConnectionZone zone, Point3d point)>();
            var lines = new Dictionary<int, (Point3d start, Point3d end)>();

            for (int i = 0; i < descriptors.Length; i++)
            {
                AutoConnectionDescriptor descriptor = descriptors[i];
                ModuleFunctions.Descriptor data = descriptor == null ? null : ModuleFunctions.GetDescriptor(descriptor.Native);
                if (data?.Line == null)
                    continue;
                var start = new Point3d(data.Line[0], data.Line[1], data.Line[2]);
                var end = new Point3d(data.Line[3], data.Line[4], data.Line[5]);
                lines[i] = (start, end);
                foreach ((ConnectionZone.ZoneId key, Point3d p) in new[] { (ConnectionZone.ZoneId.Start, start), (ConnectionZone.ZoneId.End, end) })
                {
                    using (var box = new Extents(p, p).Inflate(limits))
                        zones.Add((i, new ConnectionZone(key, box, limits), p));
                }
            }

            // Zones that interact go into one group (a zone already grouped brings its group along).
            var groupOf = new Dictionary<ConnectionZone, ZonesGroup>();
            var zonesGroups = new List<ZonesGroup>();
            for (int a = 0; a < zones.Count; a++)
            {
                for (int b = a + 1; b < zones.Count; b++)
                {
                    if (zones[a].desc == zones[b].desc
                        || !ModuleFunctions.ZonesInteract(ModuleFunctions.GetZone(zones[a].zone.Native), ModuleFunctions.GetZone(zones[b].zone.Native)))
                        continue;
                    groupOf.TryGetValue(zones[a].zone, out ZonesGroup ga);
                    groupOf.TryGetValue(zones[b].zone, out ZonesGroup gb);
                    if (ga == null && gb == null)
                    {
                        ga = new ZonesGroup();
                        ga.Index = zonesGroups.Count;
                        zonesGroups.Add(ga);
                    }
                    else if (ga != null && gb != null && ga != gb)
                    {
                        ga.AddZones(gb);
                        foreach (var z in groupOf.Where(x => x.Value == gb).Select(x => x.Key).ToList())
                            groupOf[z] = ga;
                        zonesGroups.Remove(gb);
                    }
                    ga = ga ?? gb;
                    ga.AddConnectionZone(zones[a].zone);
                    ga.AddConnectionZone(zones[b].zone);
                    groupOf[zones[a].zone] = ga;
                    groupOf[zones[b].zone] = ga;
                }
            }

            var result = new List<ZoneResult[]>();
            foreach (ZonesGroup zonesGroup in zonesGroups)
            {
                zonesGroup.Sort();
                var members = ModuleFunctions.GetGroup(zonesGroup.Native).Zones
                    .Select(z => zones.First(x => (IntPtr)x.zone.Native == z))
                    .Select(x => new ZoneResult(x.desc, (ZoneResult.eZoneId)x.zone.Key)).ToList();
                result.Add(members.ToArray());
            }

            // Ends that meet no other end but lie on another element's segment: a group of the end
            // zone and that element's line zone.
            foreach (var z in zones.Where(x => !groupOf.ContainsKey(x.zone)))
            {
                foreach (var line in lines.Where(l => l.Key != z.desc))
                {
                    if (DistanceToSegment(z.point, line.Value.start, line.Value.end) <= limits)
                        result.Add(new[] { new ZoneResult(line.Key, ZoneResult.eZoneId.kLine), new ZoneResult(z.desc, (ZoneResult.eZoneId)z.zone.Key) });
                }
            }

            foreach (ZonesGroup zonesGroup in zonesGroups)
                zonesGroup.Dispose();
            foreach (var z in zones)
                z.zone.Dispose();

            groups = result.ToArray();
            return groups.Length;
        }

        private static double DistanceToSegment(Point3d p, Point3d a, Point3d b)
        {
            Vector3d ab = b.Subtract(a);
            double len2 = ab.DotProduct(ab);
            double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, p.Subtract(a).DotProduct(ab) / len2));
            return p.DistanceTo(a.Add(ab.Multiply(t)));
        }
    }
}
