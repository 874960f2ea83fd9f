using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.ExternalDb;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>
    /// Identifies a set of changes in the steel model (between save syncs with Revit)
    /// </summary>
    internal class SteelModelChangesIncrement : IDisposable
    {
        //This is an 'id' for validity check purposes. It is an id of the increment that generated the current model.
        //It changes, when an increment which is not empty is applied to the model (and only then)
        internal System.Guid Id
        {
            get { return _incrementId; }
        }

        internal HashSet<System.Guid> ChangedItems
        {
            get { return _changedItems; }
        }

        internal HashSet<System.Guid> NewItems
        {
            get { return _newItems; }
        }

        internal HashSet<System.Guid> ErasedItems
        {
            get { return _erasedItems; }
        }


        private System.Guid _incrementId = System.Guid.Empty;
        private HashSet<System.Guid> _changedItems;
        private HashSet<System.Guid> _newItems;
        private HashSet<System.Guid> _erasedItems;
        //The bigger the version number is, the newer the data.
        private static ushort nsVersion = 8;
        //This dictionary contains data related to already existing items that were changed, and to the new items that
        //were added (however no info for erased items is stored)
        private Dictionary<System.Guid, FilerObjectSaveDescriptor> _objectsData;
        //Additional data (not bound to objects...)
        private Dictionary<string, ProfileType> _profilesData;

        internal SteelModelChangesIncrement()
        {
            _incrementId = System.Guid.NewGuid();

            _changedItems = new System.Collections.Generic.HashSet<System.Guid>();
            _newItems = new System.Collections.Generic.HashSet<System.Guid>();
            _erasedItems = new System.Collections.Generic.HashSet<System.Guid>();
            _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
            _profilesData = new Dictionary<string, ProfileType>();
        }

        /// <summary>
        /// Guid.Empty is taken out so it is never reported as a new item.
        /// </summary>
        internal SteelModelChangesIncrement(IEnumerable<System.Guid> newIds)
        {
            _incrementId = System.Guid.NewGuid();
            _changedItems = new System.Collections.Generic.HashSet<System.Guid>();
            _newItems = new System.Collections.Generic.HashSet<System.Guid>(newIds);
            _erasedItems = new System.Collections.Generic.HashSet<System.Guid>();
            _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
            _profilesData = new Dictionary<string, ProfileType>();
            _newItems.Remove(System.Guid.Empty);
        }

        /// <summary>
        /// A null source gives an empty increment with a fresh id. Otherwise the id is kept, so the
        /// copy carries the same validity id. The sets and dictionaries are new, but the descriptor
        /// and profile objects in them are shared with other.
        /// </summary>
        internal SteelModelChangesIncrement(SteelModelChangesIncrement other)
        {
            if (other != null)
            {
                _incrementId = other._incrementId;
                _changedItems = new System.Collections.Generic.HashSet<System.Guid>(other._changedItems);
                _newItems = new System.Collections.Generic.HashSet<System.Guid>(other._newItems);
                _erasedItems = new System.Collections.Generic.HashSet<System.Guid>(other._erasedItems);
                _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>(other._objectsData);
                _profilesData = new Dictionary<string, ProfileType>(other._profilesData);
            }
            else
            {
                _incrementId = System.Guid.NewGuid();

                _changedItems = new System.Collections.Generic.HashSet<System.Guid>();
                _newItems = new System.Collections.Generic.HashSet<System.Guid>();
                _erasedItems = new System.Collections.Generic.HashSet<System.Guid>();
                _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
                _profilesData = new Dictionary<string, ProfileType>();
            }
        }

        /// <summary>
        /// Translate AS changes into SteelConnections format of change (referring to revit ids)
        /// </summary>
        /// <param name="emc"></param>
        internal SteelModelChangesIncrement(SteelModelChanges emc)
        {
            // Each conversion gets a fresh id. Normalize runs before the maps are read, and the
            // guids are their values; duplicate values collapse into one set entry.
            _incrementId = System.Guid.NewGuid();
            // Map the change report.
            emc.Normalize();

            _changedItems = new System.Collections.Generic.HashSet<System.Guid>(emc.ChangedItems.Values);
            _newItems = new System.Collections.Generic.HashSet<System.Guid>(emc.NewItems.Values);
            _erasedItems = new System.Collections.Generic.HashSet<System.Guid>(emc.ErasedItems.Values);
            _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
            _profilesData = new Dictionary<string, ProfileType>();
        }

        internal SteelModelChangesIncrement(byte[] buff)
        {
            SetFromBinaryData(buff);
        }

        /// <summary>
        /// Calculates changes that would reverse initialState into the one marked by moreChanges
        /// </summary>
        /// <returns></returns>
        internal static SteelModelChangesIncrementInverse CalculateInverseChanges(SteelModelChangesIncrement initialState, SteelModelChangesIncrement moreChanges)
        {
            SteelModelChangesIncrementInverse changesSinceStart = new SteelModelChangesIncrementInverse();

            //Step 1 - differentiate erased element changes
            foreach (System.Guid g in moreChanges._erasedItems)
            {
                bool cmore_new= initialState != null && initialState._newItems.Contains(g);
                bool cmore_changed  = initialState != null && initialState._changedItems.Contains(g);

                if (cmore_new)
                {
                    // The merge dropped g from the new set, and this puts it back.
                    changesSinceStart.New2Add.Add(g);
                }
                else
                {
                    if (cmore_changed)
                    { //We do not want to remove those elements, we want to set them back to the original state
                        // The merge moved g from changed to erased, and this moves it back.
                        changesSinceStart.Erase2Changed.Add(g);
                    }
                    else
                    { //This is a new element we can simply remove
                        // This erase record exists only because of moreChanges.
                        changesSinceStart.Erase2Remove.Add(g);
                    }
                }
                //We cannot handle case when object was originally erased (meaning it existed before), new (meaning it did not exist) and then changed (so that it has no data).
                //Hopefully this will never happen
            }

            //Step 2 - handle all changed elements that were not diffenertiated in Step 1
            foreach (System.Guid g in moreChanges._changedItems)
            {
                bool cinit_new = initialState != null && initialState._newItems.Contains(g);
                bool cinit_changed = initialState != null && initialState._changedItems.Contains(g);

                // Only objects that moreChanges alone marked as changed are taken out. Objects
                // already changed or new in initialState stay.
                if (!cinit_new && !cinit_changed)
                { //Just remove an element that would not exist
                    changesSinceStart.Changed2Remove.Add(g);
                    //We cannot handle 'hard' case where object was originally new and then changed.
                    //Hopefully this will never happen
                }
            }

            //Step 3 - just remove all new objects beloinging to the increment itself
            changesSinceStart.New2Remove.UnionWith(moreChanges._newItems);

            //Step 4 - handle profile data
            foreach (KeyValuePair<string, ProfileType> kvp in moreChanges._profilesData)
            {
                if (initialState != null && initialState._profilesData.ContainsKey(kvp.Key))
                {
                    // A profile that initialState already held gets its earlier value back; the
                    // others are removed.
                    changesSinceStart.Profiles2Restore.Add(kvp.Key, initialState._profilesData[kvp.Key]);
                }
                else
                {
                    changesSinceStart.Profiles2Remove.Add(kvp.Key);
                }
            }

            //Step 5 - restore objects data
            foreach (KeyValuePair<Guid, FilerObjectSaveDescriptor> kvp in moreChanges._objectsData)
            {
                if (initialState != null && initialState._objectsData.ContainsKey(kvp.Key))
                {
                    // A descriptor that initialState already held gets its earlier value back; the
                    // others are removed.
                    changesSinceStart.FilerData2Restore.Add(kvp.Key, initialState._objectsData[kvp.Key]);
                }
                else
                {
                    changesSinceStart.FilerData2Remove.Add(kvp.Key);
                }
            }

            return changesSinceStart;
        }

        /// <summary>
        /// The steps run in a fixed order, and the assertions check that each item sits where
        /// CalculateInverseChanges expected. Removing a missing key does nothing, and the restore
        /// steps assign by key, so they add an entry that is absent.
        /// </summary>
        internal void AddInverseChanges(SteelModelChangesIncrementInverse moreChanges)
        {
            if (moreChanges != null)
            {
                //Step 1. - remove all 'New2Remove'
                foreach (Guid g in moreChanges.New2Remove)
                {
                    //If we cannot handle this in a valid way (for example by splitting increments), we at least want to assert
                    SCAssert.Assert(_newItems.Contains(g), "Logic error - undo operation potential failure");
                    _newItems.Remove(g);
                }
                //Step 2. - add al 'New2Add'
                foreach (Guid g in moreChanges.New2Add)
                {
                    //If we cannot handle this in a valid way (for example by splitting increments), we at least want to assert
                    SCAssert.Assert(!_newItems.Contains(g), "Logic error - undo operation potential failure");
                    _newItems.Add(g);
                }
                //Step 3. - remove all 'Changed2Remove'
                foreach (Guid g in moreChanges.Changed2Remove)
                {
                    //If we cannot handle this in a valid way (for example by splitting increments), we at least want to assert
                    SCAssert.Assert(_changedItems.Contains(g), "Logic error - undo operation potential failure");
                    _changedItems.Remove(g);
                }
                //Step 4. - move items from 'Erase2Changed' (from the erased into the changed))
                foreach (Guid g in moreChanges.Erase2Changed)
                {
                    //If we cannot handle this in a valid way (for example by splitting increments), we at least want to assert
                    SCAssert.Assert(_erasedItems.Contains(g), "Logic error - undo operation potential failure");
                    SCAssert.Assert(!_changedItems.Contains(g), "Logic error - undo operation potential failure");
                    // Erased and changed stay disjoint: the item leaves erased before entering
                    // changed.
                    _erasedItems.Remove(g);
                    _changedItems.Add(g);
                }
                foreach (Guid g in moreChanges.Erase2Remove)
                {
                    //If we cannot handle this in a valid way (for example by splitting increments), we at least want to assert
                    SCAssert.Assert(_erasedItems.Contains(g), "Logic error - undo operation potential failure");
                    _erasedItems.Remove(g);
                }

                //Step 5. - remove profiles data
                foreach (string g in moreChanges.Profiles2Remove)
                {
                    //If we cannot handle this in a valid way (for example by splitting increments), we at least want to assert
                    SCAssert.Assert(_profilesData.ContainsKey(g), "Logic error - undo operation potential failure");
                    _profilesData.Remove(g);
                }
                //Step 6. - restore profiles data
                foreach (KeyValuePair<string, ProfileType> kvp in moreChanges.Profiles2Restore)
                {
                    //If we cannot handle this in a valid way (for example by splitting increments), we at least want to assert
                    SCAssert.Assert(_profilesData.ContainsKey(kvp.Key), "Logic error - undo operation potential failure");
                    _profilesData[kvp.Key] = kvp.Value;
                }

                //Step 7. - remove filer data
                foreach (Guid g in moreChanges.FilerData2Remove)
                {
                    //If we cannot handle this in a valid way (for example by splitting increments), we at least want to assert
                    SCAssert.Assert(_objectsData.ContainsKey(g), "Logic error - undo operation potential failure");
                    _objectsData.Remove(g);
                }
                //Step 8. - restore filer data
                foreach (KeyValuePair<Guid, FilerObjectSaveDescriptor> kvp in moreChanges.FilerData2Restore)
                {
                    //If we cannot handle this in a valid way (for example by splitting increments), we at least want to assert
                    SCAssert.Assert(_objectsData.ContainsKey(kvp.Key), "Logic error - undo operation potential failure");
                    _objectsData[kvp.Key] = kvp.Value;
                }
            }
        }

        /// <summary>
        /// These are the merge rules, with this increment as the earlier state. An object erased
        /// later that was new here drops out entirely. Otherwise it leaves the changed set and
        /// becomes erased. A later change to an object that is new here keeps it only as new. Later
        /// descriptors and profiles overwrite earlier ones with the same key.
        /// </summary>
        internal void AddChanges(SteelModelChangesIncrement moreChanges)
        {
            if (moreChanges != null)
            {
                foreach (System.Guid g in moreChanges._erasedItems)
                {
                    // Remove returns true only when g was new here. Such an object did not exist
                    // before this increment, so it needs no erase record.
                    if (!_newItems.Remove(g))
                    {
                        _changedItems.Remove(g);
                        _erasedItems.Add(g);
                    }
                }

                foreach (Guid g in moreChanges._changedItems)
                {
                    if (!_newItems.Contains(g))
                    {
                        if (_erasedItems.Contains(g))
                        {
                            SCAssert.Assert(false, "Logic error - object modified after being erased");
                        }
                        else
                        {
                            _changedItems.Add(g);
                        }
                    }
                }

                _newItems.UnionWith(moreChanges._newItems);

                //Add new profiles and overwrite old ones
                foreach (KeyValuePair<string, ProfileType> kvp in moreChanges._profilesData)
                {
                    _profilesData[kvp.Key] = kvp.Value;
                }

                //Add new objects data and overwrite old ones
                foreach (KeyValuePair<Guid, FilerObjectSaveDescriptor> kvp in moreChanges._objectsData)
                {
                    _objectsData[kvp.Key] = kvp.Value;
                }

            }
        }

        internal void AddChanges(SteelModelChanges moreChanges)
        {
            AddChanges(new SteelModelChangesIncrement(moreChanges));
        }

        /// <summary>
        /// Counts everything but the profile bytes: 2 for the version, 16 for the id, 12 for the
        /// three set counts, 16 per guid, 4 for the descriptor count plus each descriptor's own
        /// size, and 4 for the profile count. GetBinaryData writes exactly this sequence, so both
        /// must change together.
        /// </summary>
        internal virtual int GetNumBytes()
        {
            int nRes = 0;

            nRes += 2; //version
            nRes += 16; //id
            nRes += 12; // 3 ints
            nRes += _erasedItems.Count * 16;
            nRes += _changedItems.Count * 16;
            nRes += _newItems.Count * 16;
            nRes += 4; //int
            foreach (FilerObjectSaveDescriptor desc in _objectsData.Values)
            {
                nRes += desc.GetNumBytes();
            }

            nRes += 4;//int

            return nRes;
        }

        /// <summary>
        /// Only the three item sets count. Profile or object data alone does not make an increment
        /// non-empty.
        /// </summary>
        internal bool AnyChanges()
        {
            return _erasedItems.Count > 0 || _changedItems.Count > 0 || _newItems.Count > 0;
        }

        /// <summary>
        /// The layout, in order: ushort version, 16-byte id, then a count and 16-byte guids for
        /// erased, changed and new items, then a count and the descriptors, then the profile count
        /// and profile bytes. Counts are 4-byte ints in BitConverter's machine byte order. Returns
        /// null when all three item sets are empty, even if profile or object data is held.
        /// Example: one erased, two changed, no new items and no data give 2+16+(4+16)+(4+32)+4+4+4
        /// = 86 bytes.
        /// </summary>
        internal virtual byte[] GetBinaryData()
        {
            byte[] ret = null;
            if (AnyChanges())
            {
                int nBytes = GetNumBytes();

                // Profiles go to a separate stream first because GetNumBytes does not count them.
                // Their size is only known after SaveTo, and it is added to nBytes before the
                // exact-size output buffer is allocated.
                MemoryStream msProfiles = new MemoryStream();
                foreach (ProfileType p in _profilesData.Values)
                {
                    p.SaveTo(msProfiles);
                }
                // GetBuffer returns the whole internal buffer, which can be longer than what was
                // written, so Position gives the real byte count.
                byte[] structBufferProfiles = msProfiles.GetBuffer();
                long numBytesProfiles = msProfiles.Position;
                SCAssert.Assert(numBytesProfiles < System.Int32.MaxValue, "Writing too much data");
                nBytes += (int)numBytesProfiles;

                ret = new byte[nBytes];
                System.IO.MemoryStream ms = new System.IO.MemoryStream(ret, true);

                ms.Write(System.BitConverter.GetBytes(nsVersion), 0, 2);
                byte[] idBytes = _incrementId.ToByteArray();
                ms.Write(idBytes, 0, 16);

                ms.Write(System.BitConverter.GetBytes(_erasedItems.Count), 0, 4);
                foreach (System.Guid g in _erasedItems)
                {
                    ms.Write(g.ToByteArray(), 0, 16); //serialize the guid
                }
                ms.Write(System.BitConverter.GetBytes(_changedItems.Count), 0, 4);
                foreach (System.Guid g in _changedItems)
                {
                    ms.Write(g.ToByteArray(), 0, 16); //serialize the guid
                }
                ms.Write(System.BitConverter.GetBytes(_newItems.Count), 0, 4);
                foreach (System.Guid g in _newItems)
                {
                    ms.Write(g.ToByteArray(), 0, 16); //serialize the guid
                }
                ms.Write(System.BitConverter.GetBytes(_objectsData.Count), 0, 4);
                foreach (FilerObjectSaveDescriptor desc in _objectsData.Values)
                {
                    desc.SaveTo(ms);
                }
                ms.Write(System.BitConverter.GetBytes(_profilesData.Count), 0, 4);

                ms.Write(structBufferProfiles, 0, (int)numBytesProfiles);
            }
            return ret;
        }

        /// <summary>
        /// Null input gives an empty increment with a fresh id. Otherwise this reads the layout
        /// written by GetBinaryData, with nID tracking the offset by hand.
        /// </summary>
        internal void SetFromBinaryData(byte[] buff)
        {
            _changedItems = new HashSet<Guid>();
            _newItems = new HashSet<Guid>();
            _erasedItems = new HashSet<Guid>();
            _profilesData = new Dictionary<string, ProfileType>();

            if (buff != null)
            {
                int nID = 0; //Global position
                ushort version = System.BitConverter.ToUInt16(buff, nID);
                nID += 2;//moves to the next member in the stream
                // A newer version is only asserted on; reading still goes on with this layout.
                SCAssert.Assert(version <= nsVersion, "Bad model increment version");

                byte[] guid = new byte[16];
                System.Array.Copy(buff, nID, guid, 0, 16);
                nID += 16;
                _incrementId = new System.Guid(guid);

                int nErased = System.BitConverter.ToInt32(buff, nID);
                nID += 4;
                for (int i = 0; i < nErased; ++i)
                {
                    System.Array.Copy(buff, nID, guid, 0, 16);
                    nID += 16;
                    _erasedItems.Add(new System.Guid(guid));
                }

                int nChanged = System.BitConverter.ToInt32(buff, nID);
                nID += 4;
                for (int i = 0; i < nChanged; ++i)
                {
                    System.Array.Copy(buff, nID, guid, 0, 16);
                    nID += 16;
                    _changedItems.Add(new System.Guid(guid));
                }

                int nNew = System.BitConverter.ToInt32(buff, nID);
                nID += 4;
                for (int i = 0; i < nNew; ++i)
                {
                    System.Array.Copy(buff, nID, guid, 0, 16);
                    nID += 16;
                    _newItems.Add(new System.Guid(guid));
                }

                int nObjects = System.BitConverter.ToInt32(buff, nID);
                nID += 4;

                System.IO.MemoryStream ms = new System.IO.MemoryStream(buff, false);
                ms.Position = nID;

                // Descriptors are keyed by their own Id, so a duplicate Id in the buffer makes Add
                // throw.
                _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>(nObjects);
                for (int i = 0; i < nObjects; ++i)
                {
                    FilerObjectSaveDescriptor desc = new FilerObjectSaveDescriptor();
                    int nStreamPosShift = 0;
                    bool ok = desc.LoadFrom(ms, ref nStreamPosShift);
                    SCAssert.Assert(ok, "Error reading filer object data");
                    nID += nStreamPosShift;
                    _objectsData.Add(desc.Id, desc);
                }

                // Buffers of version 5 or lower end after the object data and have no profile
                // count, so nothing more is read for them.
                if (version > 5)
                {
                    //Handling of dynamic profiles
                    int nProfiles = System.BitConverter.ToInt32(buff, nID);
                    nID += 4;
                    // This realigns the stream with nID. The descriptor loop only advanced nID by
                    // the shifts LoadFrom reported, so profile reading starts where the object
                    // data ended.
                    ms.Position = nID;
                    for (int i = 0; i < nProfiles; ++i)
                    {
                        int nProfStreamPosShift = 0;
                        ProfileType newProf = ProfileType.LoadFrom(ms, out nProfStreamPosShift);
                        nID += nProfStreamPosShift;
                        if (newProf != null)
                        {
                            // Profiles are keyed by InternalName; a duplicate name in the buffer
                            // makes Add throw.
                            _profilesData.Add(newProf.InternalName, newProf);
                        }
                        else
                        {
                            SCAssert.Assert(false, "Error building AS (dynamic) profile");
                        }
                    }

                }

                // Only version 7 buffers carry 16 extra bytes after the profile section. They are
                // skipped when at least 16 bytes remain, so the length check below can pass.
                // Versions 6 and 8 end right after the profiles.
                if (version < 8 && version > 6 && buff.Length > nID && buff.Length - nID > 15)
                {
                    //For some reason there are extra 16 bytes at the end. This could have been related to painted objects or revit ids.
                    nID += 16;
                }
                // nID must land exactly on the end of the buffer. Any unread tail makes this check
                // fail.
                SCAssert.Assert(buff.Length == nID, "Error reading increment");
            }
            else
            {
                _incrementId = System.Guid.NewGuid();
                _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
            }
        }

        /// <summary>
        /// Discards any held object data and rebuilds it from the live steel database for every
        /// changed and new item. With bAutoResolveDependencies, rule parameter sets, construction
        /// rules and connections reached from those objects are captured too and added to the new
        /// set. Profiles already held are kept, and dynamic beam profiles are added.
        /// </summary>
        internal void ResolveChanges(Revit.DB.Document doc, bool bAutoResolveDependencies = false)
        {
            _objectsData = new Dictionary<System.Guid, FilerObjectSaveDescriptor>();
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(doc); //will throw if not available
            if (attachments != null)
            {
                using (FabricationReadOnlyTransaction fabroTr = new FabricationReadOnlyTransaction(doc))
                {
                    RvtExtLink rvtLink = attachments.RevitLink;
                    if (rvtLink != null)
                    {
                        //For changed objects we need to make sure all of their dependencies also are current
                        HashSet<System.Guid> dependencies = null;
                        if (bAutoResolveDependencies)
                        {
                            dependencies = new HashSet<System.Guid>();
                            //Currently we do not have a test application that would check that all objects are present (as doing that in AS might be expensive)
                        }

                        //NOTE:The ArrayWithOpenings have dependencies to Beams, with same UIDs. Actually, they are the SAME Beam:) 
                        // (when you select the common items in some scripttest, both of them will be highlighted)
                        // This is problematic (for some reasons, Filer data can only be restored for objects that are not already being read and using the same id as in filer stream)
                        // This is a known problem/limitation:
                        //Serialization/deserialization of the dependent objects only works  properly, if the steel database that we deserialize to does not have any other objects with the same Uid!
                        // Dependencies will be resolved automatically when dependencies will be serialized
                        //Actually, RRS object (previously mentioned, now renamed into ArrayWithOpenings) already has some code to handle this scenario.

                        foreach (System.Guid g in _changedItems)
                        {
                            GetObjectData(g, rvtLink, dependencies);
                        }
                        // GetObjectData adds one entry per changed guid, so the counts match
                        // unless an object could not be found by its handle.
                        SCAssert.Assert(_changedItems.Count == _objectsData.Count, "Changed items were not properly resolved");
                        if (dependencies != null)
                        {
                            //If all objects are already put in the 'new items' set, then the dependency data should not get changed after resolving the new items.
                            SCAssert.Assert(dependencies.Count == 0, "Dependencies acquired for changed objects could lead to problems");
                        }

                        foreach (System.Guid g in _newItems)
                        {
                            GetObjectData(g, rvtLink, dependencies);
                        }
                        if (dependencies != null)
                        {
                            // Dependencies become new items, so the count check below can balance
                            // against the descriptors captured for them.
                            _newItems.UnionWith(dependencies);
                        }

                        SCAssert.Assert(_newItems.Count + _changedItems.Count == _objectsData.Count, "New items were not properly resolved");
                    }
                    else
                    {
                        SCAssert.Assert(false, "Cannot get rvt id - we may fail to sync this change later");
                    }
                }
            }
        }

        /// <summary>
        /// Callers must pass a non-null dependencies set. Skipping guids that are new, changed or
        /// already captured keeps each object captured once. It also stops the recursion through
        /// connections, driven objects and rules from revisiting them.
        /// </summary>
        private void GetRuleParameterSetData(RuleParameterSet rps, RvtExtLink rel, HashSet<System.Guid> dependencies)
        {
            System.Guid guid = rps.GetUniqueId();
            if (!_newItems.Contains(guid) && !_changedItems.Contains(guid) && !_objectsData.ContainsKey(guid))
            {
                SCAssert.Assert(System.Guid.Empty != guid, "Rule parameter set has bad uid");
                //If something is wrong, we at least want to properly deal with the fact that element is not there
                //Even if we cannot synchronize the model...
                SCAssert.Assert(!_erasedItems.Contains(guid), "Object depends on deleted rule parameter set");
                FilerObjectSaveDescriptor desc = new FilerObjectSaveDescriptor(rps, rel.ExtUidDictionary);
                _objectsData[guid] = desc;
                dependencies.Add(guid);
            }
        }

        private void GetConstructionRuleData(ConstructionRule cr, RvtExtLink rel, HashSet<System.Guid> dependencies)
        {
            //Weird case, but can happen
            if (null != cr)
            {
                System.Guid guid = cr.GetUniqueId();
                if (!_newItems.Contains(guid) && !_changedItems.Contains(guid) && !_objectsData.ContainsKey(guid))
                {
                    SCAssert.Assert(System.Guid.Empty != guid, "Construction rule has bad uid");
                    //If something is wrong, we at least want to properly deal with the fact that element is not there
                    //Even if we cannot synchronize the model...
                    SCAssert.Assert(!_erasedItems.Contains(guid), "Object depends on deleted construction rule");
                    FilerObjectSaveDescriptor desc = new FilerObjectSaveDescriptor(cr, rel.ExtUidDictionary);
                    SCAssert.Assert(System.Guid.Empty != desc.Id, "Incorrect object data acquired for work-sharing");
                    _objectsData[guid] = desc;
                    dependencies.Add(guid);
                }
            }
        }

        private void GetPassConObjData(PassiveConstructionObject pco, RvtExtLink rel, HashSet<System.Guid> dependencies)
        {
            System.Guid guid = pco.GetUniqueId();
            if (!_newItems.Contains(guid) && !_changedItems.Contains(guid) && !_objectsData.ContainsKey(guid))
            {
                SCAssert.Assert(System.Guid.Empty != guid, "Pass conn obj has bad uid");
                //If something is wrong, we at least want to properly deal with the fact that element is not there
                //Even if we cannot synchronize the model...
                SCAssert.Assert(!_erasedItems.Contains(guid), "Object depends on deleted passive construction object");
                FilerObjectSaveDescriptor desc = new FilerObjectSaveDescriptor(pco, rel.ExtUidDictionary);
                _objectsData[guid] = desc;
                dependencies.Add(guid);
                GetRuleParameterSetData(pco.ParameterSet, rel, dependencies);
                GetConstructionRuleData(pco.Rule, rel, dependencies);
            }
        }

        /// <summary>
        /// Captures the connection, then each driven passive object, whose own rule parameter set
        /// and rule are captured in turn.
        /// </summary>
        private void GetConnectionData(Connection conn, RvtExtLink rel, HashSet<System.Guid> dependencies)
        {
            System.Guid guid = conn.GetUniqueId();
            if (!_newItems.Contains(guid) && !_changedItems.Contains(guid) && !_objectsData.ContainsKey(guid))
            {
                SCAssert.Assert(System.Guid.Empty != guid, "Rule parameter set has bad uid");
                //If something is wrong, we at least want to properly deal with the fact that element is not there
                //Even if we cannot synchronize the model...
                SCAssert.Assert(!_erasedItems.Contains(guid), "Object depends on deleted connection");
                FilerObjectSaveDescriptor desc = new FilerObjectSaveDescriptor(conn, rel.ExtUidDictionary);
                _objectsData[guid] = desc;
                dependencies.Add(guid);
                int numberOfDrivenConObj = conn.NumberOfDrivenConObj;
                for (int i = 0; i < numberOfDrivenConObj; i++)
                {
                    //Filters out possible null values indirectly
                    PassiveConstructionObject drivenConObj = conn.GetDrivenConObj(i);
                    if (null != drivenConObj)
                    {
                        GetPassConObjData(drivenConObj, rel, dependencies);
                    }
                }
            }
        }

        /// <summary>
        /// Objects whose handle yields no filer object are skipped without an entry. A dynamic
        /// profile is kept under its internal name, and the first one seen wins. Dependencies are
        /// followed only when a set is passed.
        /// </summary>
        private void GetObjectData(System.Guid uid, RvtExtLink rel, HashSet<System.Guid> dependencies)
        {
            string handle = rel.GetExtHandle(uid);
            if (!string.IsNullOrWhiteSpace(handle))
            {
                FilerObject obj = FilerObject.GetFilerObjectByHandle(handle);
                if (null != obj)
                {
                    FilerObjectSaveDescriptor desc = new FilerObjectSaveDescriptor(obj, rel.ExtUidDictionary);
                    _objectsData[uid] = desc;

                    Beam beam = obj as Beam;
                    if (null != beam)
                    {
                        ProfileType profT = beam.GetProfType();
                        if (profT.IsDynamic)
                        {
                            string profName = profT.InternalName;
                            //If somehow different beams have different profiles with same name, we will probably end up having random profile as dynamic
                            if (!_profilesData.ContainsKey(profName))
                            {
                                _profilesData.Add(profName, profT);
                            }
                        }
                    }

                    //We have to check if there are some dependent objects.
                    //NOTE: a valid solution to deal with dependencies (driven-driver) would be to act on all "connected" objects.
                    //This should be done since in Advance Steel you can only modify connection (using connection assistant) if you select all of its components (both driver and driven)
                    if (null != dependencies)
                    {
                        ConstructionElement conEl = obj as ConstructionElement;
                        if (null != conEl)
                        {
                            PassiveConstructionObject pco = conEl as PassiveConstructionObject;
                            if (null != pco)
                            {
                                GetRuleParameterSetData(pco.ParameterSet, rel, dependencies);
                                GetConstructionRuleData(pco.Rule, rel, dependencies);
                            }
                            else
                            {
                                AtomicElement ae = conEl as AtomicElement;
                                if (null != ae)
                                {
                                    Connection conn = ae.GetConnection();
                                    if (null != conn)
                                    {
                                        GetConnectionData(conn, rel, dependencies);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //Not expected
                SCAssert.Assert(false, "Work-sharing: object data is missing");
            }
        }

        /// <summary>
        /// The order is: register dynamic profiles, erase, add new objects, then update changed
        /// ones. An item without descriptor data is left out of the list passed to the proxy.
        /// </summary>
        private void ApplyImpl(UidDictionary asDict)
        {
            bool bDirtyUidDict = false;

            //Register dynamic profiles first (need to make sure that those profiles do exist). Do not replace those that already exist,
            //since we want to preserve material that could have been changed (and since new profiles are synced to properties now, this should be current)
            foreach (ProfileType prof in _profilesData.Values)
            {
                ProfilesManager.RegisterDynamic(prof);
            }

            foreach (System.Guid g in _erasedItems)
            {
                string handle = asDict.GetHandle(g);
                if (!string.IsNullOrWhiteSpace(handle))
                {
                    FilerObject fo = FilerObject.GetFilerObjectByHandle(handle);
                    if (null != fo)
                    {
                        bool bPrevSkipEraseVal = fo.SkipEraseEnvironment;
                        fo.SkipEraseEnvironment = true; //Removing the element from disk means we need all related objects removed. So don't do cleanup to avoid removal of referenced objects.
                        fo.DelFromDb();
                        // The object's previous SkipEraseEnvironment value is put back after the
                        // delete.
                        fo.SkipEraseEnvironment = bPrevSkipEraseVal;
                        bDirtyUidDict = true;
                    }
                }
                else
                {
                    //Can this legitimately happen?
                    SCAssert.Assert(false, "Failed to erase needed object");
                }
            }

            using (ASModelProxy modelProxy = new ASModelProxy(asDict))
            {
                if (_newItems.Count > 0 && null != _objectsData)
                {
                    List<FilerObjectSaveDescriptor> dscs = new List<FilerObjectSaveDescriptor>(_objectsData.Count);

                    foreach (Guid g in _newItems)
                    {
                        FilerObjectSaveDescriptor dsc = null;
                        if (_objectsData.TryGetValue(g, out dsc))
                        {
                            dscs.Add(dsc);
                        }
                        else
                        {
                            SCAssert.Assert(false, "Cannot add new object - object data is missing");
                        }
                        //I som cases, when we create an arg from macro, the selection changes to the new arg beam. Thus we may try to re-read the reloaded arg beam
                        //leading to exception "Can not call method on object that is not in Edit" (because AS does not expect us to re-read filer object)
                        //Actually, that may not be an issue. Revit will reload the element at selection. Since it was already reloaded a moment earlier (by us)
                        //the issue gets masked somehow (selection is handled properly, we do not see any warnings). The other question is still open
                        //regarding calling DBRead w/o first closing
                        //Two warnings are suspicious:
                        //Cannot create graphics for element because of lack of information about its control
                        //Could not determine the document to which some elements belong : No geometry cached for the element. : AsSatBridgeCPP.dll!00007ffa57391f01()
                        //For now we leave it this way (this method does almost the same as it did in the original version)
                    }
                    modelProxy.AddNewObjects(dscs);
                }

                if (_changedItems.Count > 0 && null != _objectsData)
                {
                    List<FilerObjectSaveDescriptor> dscs = new List<FilerObjectSaveDescriptor>(_objectsData.Count);

                    foreach (Guid g in _changedItems)
                    {
                        FilerObjectSaveDescriptor dsc = null;
                        if (_objectsData.TryGetValue(g, out dsc))
                        {
                            dscs.Add(dsc);
                        }
                        else
                        {
                            SCAssert.Assert(false, "Cannot apply change - object data is missing");
                        }
                    }
                    modelProxy.UpdateObjects(dscs);
                }
            }

            // Only erasures mark the dictionary dirty here.
            if (bDirtyUidDict)
            {
                asDict.SetDirty(); // the TryToSaveLinks() function in SteelAttDocument.cs will serialize the dictionary 
            }
        }

        //NOTE: We do not 'commit' here - it is up to client code to do that if needed - apply may be used multiple times, without commit()
        internal bool ApplyTo(SteelAttDocument attachments)
        {
            // bRes is never set to false, so the result is always true, also when nothing was
            // applied.
            bool bRes = true;
            if (AnyChanges())
            {
                if (null != attachments && null != attachments.Db)
                {
                    UidDictionary asDict = attachments.Db.getUidDictionary();
                    if (null != asDict)
                    {
                        // Inside a running write transaction the changes join it. Otherwise a
                        // low-level access is opened and committed just around this apply.
                        if (FabricationOnlyTransaction.IsWriteTransactionStarted(attachments.RvtDoc))
                        {
                            ApplyImpl(asDict);
                        }
                        else
                        {
                            using (Autodesk.AdvanceSteel.DocumentManagement.DocumentAccess da = SteelModelManager.Instance.GetASLowLevelModelAccess(attachments, false, false))
                            {
                                //Arg... while applying some changes we fail in RegisterSphericalObject once, because wrong transaction is on driving document
                                ApplyImpl(asDict);
                                da.Commit();
                            }
                        }
                    }
                }
            }
            return bRes;
        }

        public HashSet<ElementId> GetElementsToRedraw(Revit.DB.Document doc)
        {
            // Null means no changes, or no attachments for doc. Only changed items are listed. New
            // and erased items are not, and guids without a Revit element are skipped.
            if (!AnyChanges())
            {
                return null;
            }

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(doc);
            if (null == attachments)
            {
                return null;
            }


            //Highlight selected(note that erased elements are always selected, while others can be indirectly selected)
            HashSet<ElementId> idsToRedraw = new HashSet<ElementId>(); //we need hashset to avoid duplicates

            //Changed ones
            if (_changedItems.Count > 0)
            {
                foreach (System.Guid g in _changedItems)
                {
                    ElementId er = attachments.RevitLink.GetRevitId(g);
                    if (er != ElementId.InvalidElementId)
                    {
                        idsToRedraw.Add(er);
                    }
                }
            }

            return idsToRedraw;
        }

        public HashSet<System.Guid> GetChangedItemsGuids()
        {
            // Null when all three sets are empty, so an empty result means only new or erased
            // items exist.
            if(!AnyChanges())
            {
                return null;
            }

            // This is the internal set itself, not a copy, so a caller that modifies it modifies
            // this increment.
            return _changedItems;
        }

        private bool disposedValue;

        // To detect redundant calls
        protected virtual void Dispose(bool disposing)
        {
            // After disposal all sets and dictionaries are null, so the item properties return
            // null.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (null != _objectsData)
                    {
                        foreach (FilerObjectSaveDescriptor dsc in _objectsData.Values)
                        {
                            dsc.Dispose();
                        }
                    }

                    if (null != _profilesData)
                    {
                        foreach (ProfileType prof in _profilesData.Values)
                        {
                            prof.Dispose();
                        }
                    }
                }

                _objectsData = null;
                _profilesData = null;
                _changedItems = null;
                _newItems = null;
                _erasedItems = null;
                disposedValue = true;
            }
        }

        ~SteelModelChangesIncrement()
        {
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
