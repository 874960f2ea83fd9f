namespace Autodesk.AdvanceSteel.AutoConnection
{
    public partial class AutoConnectionUtilities
    {
        /// <summary>
        /// Releases state held by the native module.
        /// </summary>
        public static void Release()
        {
            ModuleFunctions.Release();
        }

        /// <summary>
        /// Merges groups that interact, in place; groups is modified and must not be null. A group
        /// merged into slot i is tested again against the later slots, so chains such as A-B, B-C
        /// end up as one group. Example: 4 groups with 1 merge give a result of length 3, order
        /// kept.
        /// </summary>
        public static ZoneResult[][] MergeGroups(ZoneResult[][] groups)
        {
            int i;
            int j;
            int groupsCount;
            int iRemoved = 0;

            for (i = 0, groupsCount = groups.Length; i < groupsCount; ++i)
            {
                if (null != groups[i])
                {
                    for (j = i + 1; j < groups.Length; ++j)
                    {
                        if (null != groups[j] && ModuleFunctions.GroupsInteract(groups[i], groups[j])) //they interact
                        {
                            var newGroup = ModuleFunctions.JoinGroups(groups[i], groups[j]); //obtain the joined group
                            groups[i] = newGroup; //store the joined group in the current place (i)
                            groups[j] = null; //remove the second item of the curent pair from the updated collection
                            iRemoved++; //count each removed element
                            j = i; //test the joined group again against every later slot
                        }
                    }
                }
            }

            int updatedGroupsCount = groups.Length;
            // Each null written in the loop removed exactly one group, so this length equals the
            // count of non-null entries, provided the input had no nulls to begin with.
            ZoneResult[][] updatedGroups = new ZoneResult[updatedGroupsCount - iRemoved][];

            int k = 0;

            for (j = 0; j < updatedGroupsCount; ++j)
            {
                var group = groups[j];

                if (null != group) //only non null types are added in the updated collections
                {
                    updatedGroups[k] = group;
                    k += 1;
                }
            }

            return updatedGroups;
        }
    }
}
