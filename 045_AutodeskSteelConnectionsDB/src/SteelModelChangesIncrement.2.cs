/*
 * Records one step of changes to a steel model as three sets of stable Guids (erased, changed and
 * new), plus captured save data for objects and the dynamic profiles they use. Increments are
 * merged with AddChanges, inverted for undo by pairing CalculateInverseChanges with
 * AddInverseChanges, and written to or read from a versioned byte buffer. ResolveChanges reads the
 * live model through the document's Revit link and fills the object and profile data for changed
 * and new ids, optionally pulling in dependent objects as extra new items. ApplyTo later replays
 * erasures, additions and updates onto an open steel model through its UidDictionary. ApplyImpl
 * looks up each new or changed id in the captured data, so ResolveChanges (or deserialization)
 * must run before applying.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.ExternalDb;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Profiles;

using ARDB = Autodesk.Revit.DB;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>
    /// Encapsulates a list of changes which simulate the addition,modification or removal of objects from a given
    /// Steel model.It uses a unique id given at construction time to identify objects since object system ids 
    /// are invalid between sessions.Actual implementation of the modifications to the database is defered as long 
    /// as possible since most of the objects will never survive in the database. We use temporary databases at every 
    /// possible step during elaboration.
    /// </summary>
    internal class SteelModelChangesIncrement: IDisposable
    {
        #region Construction

        /// <summary>
        /// Default construction - unique id is provided internaly. 
        /// Use this method only if you DO NOT NEED TO RECORD OTHER OBJECTS AT THIS POINT
        /// </summary>
        internal SteelModelChangesIncrement() 
        {
            // Every container starts empty and the id is random, so the increment has no changes
            // until AddChanges or SetFromBinaryData fills it.
            _incrementId = Guid.NewGuid();
            _changedItems = new HashSet<Guid>();
            _newItems = new HashSet<Guid>();
            _erasedItems = new HashSet<Guid>();
            _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
            _profilesData = new Dictionary<string, ProfileType>();
        }

        /// <summary>
        /// One can specify the objects which are recorded as new when construting the increment.
        /// </summary>
        /// <param name="newIds"></param>
        internal SteelModelChangesIncrement(IEnumerable<Guid> newIds)
        {
            _incrementId = Guid.NewGuid();
            _changedItems = new HashSet<Guid>();
            // Duplicate ids in newIds collapse into one entry because the set keeps each Guid
            // once.
            _newItems = new HashSet<Guid>(newIds);
            _erasedItems = new HashSet<Guid>();
            _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
            _profilesData = new Dictionary<string, ProfileType>();
            // Guid.Empty is dropped so an unresolved id is never recorded as a new object.
            _newItems.Remove(Guid.Empty);
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other"></param>
        internal SteelModelChangesIncrement(SteelModelChangesIncrement other)
        {
            // A null source gives the same empty state as the default constructor, with a fresh
            // id.
            if (other != null)
            {
                // The copy keeps the source's increment id, so both report the same Id; the sets
                // and dictionaries are new containers, so later edits to one increment's
                // collections do not show in the other's.
                _incrementId = other._incrementId;
                _changedItems = new HashSet<Guid>(other._changedItems);
                _newItems = new HashSet<Guid>(other._newItems);
                _erasedItems = new HashSet<Guid>(other._erasedItems);
                _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>(other._objectsData);
                _profilesData = new Dictionary<string, ProfileType>(other._profilesData);
            }
            else
            {
                _incrementId = Guid.NewGuid();
                _changedItems = new HashSet<Guid>();
                _newItems = new HashSet<Guid>();
                _erasedItems = new HashSet<Guid>();
                _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
                _profilesData = new Dictionary<string, ProfileType>();
            }
        }

        /// <summary>
        /// Constructor from a changes structure
        /// </summary>
        /// <param name="emc"></param>
        internal SteelModelChangesIncrement(SteelModelChanges emc)
        {
            _incrementId = Guid.NewGuid();
            emc.Normalize(); // in case we still have some null ids
            // Only the Values of the SteelModelChanges maps are kept; duplicates collapse in the
            // sets. Object data and profiles stay empty until ResolveChanges or a merge fills
            // them.
            _changedItems = new HashSet<Guid>(emc.ChangedItems.Values);
            _newItems = new HashSet<Guid>(emc.NewItems.Values);
            _erasedItems = new HashSet<Guid>(emc.ErasedItems.Values);
            _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
            _profilesData = new Dictionary<string, ProfileType>();
        }

        /// <summary>
        /// Constructs a valid and complete incremental container from binary data
        /// </summary>
        /// <param name="buff"></param>
        internal SteelModelChangesIncrement(byte[] buff)
        {
            // Every field, the id included, comes from the buffer; a null buffer yields an empty
            // increment with a new id.
            SetFromBinaryData(buff);
        }

        #endregion

        #region Inverse changes

        /// <summary>
        /// This method calculates the logic changes given an initial state (no more changes) and the accumulated changes.
        /// It is used only for construction of UNDO environment
        /// </summary>
        /// <param name="initialState"></param>
        /// <param name="moreChanges"></param>
        static internal SteelModelChangesIncrementInverse CalculateInverseChanges(SteelModelChangesIncrement initialState, SteelModelChangesIncrement moreChanges)
        {
            // Each erased id is sorted by its status in initialState. Example: X new before and
            // erased now goes to New2Add, Y changed before and erased now goes to Erase2Changed,
            // and Z unknown before goes to Erase2Remove. A null initialState counts as empty, so
            // every erased id then lands in Erase2Remove.
            SteelModelChangesIncrementInverse res = new SteelModelChangesIncrementInverse();
            foreach (Guid uid in moreChanges._erasedItems)
            {
                if(initialState != null && initialState._newItems.Contains(uid)) // just undo add
                    res.New2Add.Add(uid);
                else if(initialState!=null && initialState._changedItems.Contains(uid)) // restore changes
                    res.Erase2Changed.Add(uid);
                else
                    res.Erase2Remove.Add(uid); // just undo erase
            }

            // A changed id needs undoing only if initialState did not already hold it as new or
            // changed; otherwise the earlier status stays correct.
            foreach (Guid uid in moreChanges._changedItems)
            {
                if(!(initialState != null && initialState._newItems.Contains(uid)))
                {
                    if(!(initialState != null && initialState._changedItems.Contains(uid)))
                        res.Changed2Remove.Add(uid); // not recorded yet for as changed
                }
            }

            // Undo takes every object that moreChanges added back out of the new set.
            res.New2Remove.UnionWith(moreChanges._newItems); // newly added objects

            // A profile that existed before is restored to its earlier ProfileType; one first
            // brought in by moreChanges is removed. Object data follows the same rule below.
            foreach( var kvp in moreChanges._profilesData)
            {
                if(initialState != null && initialState._profilesData.ContainsKey(kvp.Key))
                    res.Profiles2Restore.Add(kvp.Key, initialState._profilesData[kvp.Key]);
                else
                    res.Profiles2Remove.Add(kvp.Key);
            }

            foreach(var kvp in moreChanges._objectsData)
            {
                if(initialState != null && initialState._objectsData.ContainsKey(kvp.Key))
                    res.FilerData2Restore.Add(kvp.Key, initialState._objectsData[kvp.Key]);
                else
                    res.FilerData2Remove.Add(kvp.Key);
            }

            return res;
        }

        /// <summary>
        /// Construction - adding logic inverse changes calculated by <see cref="SteelModelChangesIncrement.CalculateInverseChanges"/>
        /// </summary>
        /// <param name="moreChanges"></param>
        internal void AddInverseChanges(SteelModelChangesIncrementInverse moreChanges)
        {
            // Replays an inverse onto the merged increment built by AddChanges(moreChanges).
            // Worked through: X new then erased leaves X out of every set after the merge, and
            // New2Add puts it back into new; Y changed then erased ends up erased, and
            // Erase2Changed moves it back to changed. Each step asserts the state the merge should
            // have left. A null inverse changes nothing.
            if(moreChanges != null)
            {
                foreach (Guid uid in moreChanges.New2Remove)
                {
                    SCAssert.Assert(_newItems.Contains(uid), "Logic error - undo operation potential failure");
                    _newItems.Remove(uid);
                }

                foreach(Guid uid in moreChanges.New2Add)
                {
                    SCAssert.Assert(!_newItems.Contains(uid),"Logic error - undo operation potential failure");
                    _newItems.Add(uid);
                }

                foreach (Guid uid in moreChanges.Changed2Remove)
                {
                    SCAssert.Assert(_changedItems.Contains(uid), "Logic error - undo operation potential failure");
                    _changedItems.Remove(uid); 
                }

                foreach (Guid uid in moreChanges.Erase2Changed)
                {
                    SCAssert.Assert(_erasedItems.Contains(uid), "Logic error - undo operation potential failure");
                    SCAssert.Assert(!_changedItems.Contains(uid), "Logic error - undo operation potential failure");
                    _erasedItems.Remove(uid);
                    _changedItems.Add(uid);
                }

                foreach (Guid uid in moreChanges.Erase2Remove)
                {
                    SCAssert.Assert(_erasedItems.Contains(uid), "Logic error - undo operation potential failure");
                    _erasedItems.Remove(uid);
                }

                foreach(string sInteralName in moreChanges.Profiles2Remove)
                {
                    SCAssert.Assert(_profilesData.ContainsKey(sInteralName), "Logic error - undo operation potential failure");
                    _profilesData.Remove(sInteralName);
                }

                // Restore asserts the key is still present and then overwrites it with the earlier
                // profile; it does not re-add missing keys.
                foreach(KeyValuePair<string,ProfileType> kvp in moreChanges.Profiles2Restore)
                {
                    SCAssert.Assert(_profilesData.ContainsKey(kvp.Key), "Logic error - undo operation potential failure");
                    _profilesData[kvp.Key] = kvp.Value;
                }

                foreach(Guid uid in moreChanges.FilerData2Remove)
                {
                    SCAssert.Assert(_objectsData.ContainsKey(uid), "Logic error - undo operation potential failure");
                    _objectsData.Remove(uid);
                }

                // Same rule for captured object data: the entry must exist, and its descriptor is
                // replaced by the one held before the merge.
                foreach(var kvp in moreChanges.FilerData2Restore)
                {
                    SCAssert.Assert(_objectsData.ContainsKey(kvp.Key), "Logic error - undo operation potential failure");
                    _objectsData[kvp.Key] = kvp.Value;
                }
            }
        }

        #endregion
        

        #region Construction - copy for current state

        /// <summary>
        /// Construction - copy a current increment and possess it's ownership (several modification can come after this one)
        /// </summary>
        /// <param name="moreChanges"></param>
        internal void AddChanges(SteelModelChangesIncrement moreChanges)
        {
            // Merges later changes into this increment. The erased ids go first, then the changed
            // ids, then the new ids, and for profiles and object data the later value wins.
            if(moreChanges != null)
            {
                // add in erased list is conservative
                foreach (Guid uid in moreChanges._erasedItems)
                {
                    // Remove returns true when the id was new, so creating then erasing an object
                    // cancels out and nothing is recorded. Otherwise any changed record is
                    // dropped, because erasure supersedes modification.
                    if(!_newItems.Remove(uid)) // if an objec is in new list we cancel it
                    {
                        _changedItems.Remove(uid);
                        _erasedItems.Add(uid);
                    }
                }

                // An id already recorded as new stays only in the new set, so an object is not
                // both new and changed. A change to an erased id asserts and is not recorded.
                foreach (Guid uid in moreChanges._changedItems)
                {
                    if(!_newItems.Contains(uid)) //newly added objects cannot modify
                    {
                        if(_erasedItems.Contains(uid))
                            SCAssert.Assert(false, "Logic error - object modified after being erased");
                        else
                            _changedItems.Add(uid);
                    }
                }

                _newItems.UnionWith(moreChanges._newItems);

                // add profiles data
                foreach(var kvp in moreChanges._profilesData)
                {
                    _profilesData[kvp.Key] = kvp.Value;
                }
                // add filer/attached object peristent data
                // add/modify again if recorded a modified object
                // don't worry if recorded an erased (it wont interfere) erased
                foreach (var kvp in moreChanges._objectsData)
                {
                   // Entries for the same id overwrite earlier captured data; descriptors for
                   // erased ids may stay in the dictionary, but ApplyImpl only reads data for new
                   // and changed ids.
                   _objectsData[kvp.Key] = kvp.Value;
                }
            }
        }
        #endregion
        #region Construction to be used while recording changes
        /// <summary>
        /// Construction - build from current changes structure
        /// </summary>
        /// <param name="moreChanges"></param>
        internal void AddChanges(SteelModelChanges moreChanges)
        {
            // The wrapping constructor normalizes moreChanges and takes only its ids, so this
            // merge touches the three sets but brings no object data or profiles.
            AddChanges(new SteelModelChangesIncrement(moreChanges));
        }
        #endregion

        #region Serialization helpers
        /// <summary>
        /// The data may be heavy so in the buffer solution we aim to keep exact memory size requirement for operations
        /// </summary>
        /// <returns></returns>
        internal virtual int GetNumBytes()
        {
            // Sums the fixed part of the layout: version, 16-byte id, three id counts with 16
            // bytes per id, the object count plus each descriptor's own size, and the profile
            // count. Example: 2 erased, 1 changed, 0 new and no objects gives 2+16+12+32+16+4+4 =
            // 86 bytes. The profile bytes are not counted here; GetBinaryData adds them once the
            // profiles are serialized.
            int iBufferSize = 0;
            iBufferSize += sizeof(ushort); // version
            iBufferSize += 16; // the guid is always 128 bits
            iBufferSize += 3 * sizeof(uint); // number of guids
            iBufferSize += _erasedItems.Count * 16;
            iBufferSize += _changedItems.Count * 16;
            iBufferSize += _newItems.Count * 16;
            iBufferSize += sizeof(uint);
            foreach(FilerObjectSaveDescriptor fsd in _objectsData.Values)
            {
                iBufferSize += fsd.GetNumBytes();
            }
            iBufferSize += sizeof(uint); // profiles count
            return iBufferSize;
        }
        /// <summary>
        /// Only the three id sets count; captured object data or profiles alone do not make an
        /// increment non-empty.
        /// </summary>
        internal bool AnyChanges()
        {
            return _erasedItems.Count > 0 || _changedItems.Count > 0 || _newItems.Count > 0;
        }
        /// <summary>
        /// Provides serializable format
        /// </summary>
        /// <returns></returns>
        internal virtual byte[] GetBinaryData()
        {
            byte[] buff = null;
            // Returns null when there are no changes; SetFromBinaryData accepts null and builds an
            // empty increment, so the round trip still works.
            if(AnyChanges()) // no point to store empty data
            {
                int iBufferSize = GetNumBytes();

                // guaranteed stream
                MemoryStream profilesStream = new MemoryStream();
                foreach(ProfileType pt in _profilesData.Values)
                {
                    pt.SaveTo(profilesStream);
                }

                // GetBuffer returns the stream's whole internal array, which can be longer than
                // the data, so the byte count is taken from Position and only that many bytes are
                // copied later.
                byte[] profilesBuffer = profilesStream.GetBuffer();
                long lProfilesStreamPos = profilesStream.Position;
                // The profile length is cast to int below, so it must fit in Int32.
                SCAssert.Assert(lProfilesStreamPos < Int32.MaxValue, "Writing too much data");
                iBufferSize += (int)lProfilesStreamPos;

                buff = new byte[iBufferSize];

                // The stream wraps the fixed-size array and cannot grow, so writing more than
                // GetNumBytes plus the profile length predicted raises an exception instead of
                // resizing.
                MemoryStream buffStream = new MemoryStream(buff, true);

                // BitConverter writes in the machine's byte order; SetFromBinaryData reads the
                // same way, so the buffer layout follows that order.
                buffStream.Write(BitConverter.GetBytes(nsVersion), 0, sizeof(ushort));

                // unique id
                byte[] idBytes = _incrementId.ToByteArray();
                buffStream.Write(idBytes, 0, idBytes.Length);

                // info about erased items
                buffStream.Write(BitConverter.GetBytes(_erasedItems.Count), 0, sizeof(Int32));
                // The order is erased, changed, new, each as an Int32 count followed by 16-byte
                // Guids, and SetFromBinaryData reads them back in exactly this order.
                foreach (Guid uid in _erasedItems)
                {
                    buffStream.Write(uid.ToByteArray(), 0, 16);
                }

                // info about changed items
                buffStream.Write(BitConverter.GetBytes(_changedItems.Count), 0, sizeof(Int32));
                foreach (Guid uid in _changedItems)
                {
                    buffStream.Write(uid.ToByteArray(), 0, 16);
                }

                // info about new items
                buffStream.Write(BitConverter.GetBytes(_newItems.Count), 0, sizeof(Int32));
                foreach (Guid uid in _newItems)
                {
                    buffStream.Write(uid.ToByteArray(), 0, 16);
                }

                // raw object data export
                buffStream.Write(BitConverter.GetBytes(_objectsData.Count), 0, sizeof(Int32));

                // Descriptors go out in dictionary order with no key written; the reader rebuilds
                // each key from the descriptor's own Id, so the order does not matter.
                foreach (FilerObjectSaveDescriptor fsd in _objectsData.Values)
                {
                    fsd.SaveTo(buffStream);
                }

                // the guaranteed stream
                buffStream.Write(BitConverter.GetBytes(_profilesData.Count), 0, sizeof(Int32));
                // The profile count is followed by the raw profile bytes, which end the buffer, so
                // the array is filled exactly to iBufferSize.
                buffStream.Write(profilesBuffer, 0, (int)lProfilesStreamPos);
            }
            return buff;
        }

        /// <summary>
        /// Loading from serialized format
        /// </summary>
        /// <param name="buff"></param>
        internal void SetFromBinaryData(byte[] buff)
        {
            // The sets are replaced first, so the increment reflects only the buffer and nothing
            // earlier.
            _changedItems = new HashSet<Guid>();
            _newItems = new HashSet<Guid>();
            _erasedItems = new HashSet<Guid>();
            _profilesData = new Dictionary<string, ProfileType>();

            if(buff != null)
            {
                // The offset walks the raw array for the fixed-size fields; the stream created
                // later is positioned from it, and the bytes it reports keep the offset in step.
                int iCurrentOffset = 0;
                ushort version = BitConverter.ToUInt16(buff, iCurrentOffset);
                iCurrentOffset += sizeof(UInt16);

                // Buffers from a newer format version only assert; older ones are read through the
                // version checks below.
                SCAssert.Assert(version <= nsVersion, "Bad model increment version");

                // One 16-byte scratch array is reused for the increment id and for every listed
                // Guid.
                byte[] idBytes = new byte[16];
                Array.Copy(buff, iCurrentOffset, idBytes, 0, 16);
                iCurrentOffset += 16;
                _incrementId = new Guid(idBytes);

                // Counts and Guids are read in the order GetBinaryData writes them: erased,
                // changed, then new.
                int numErasedUids = BitConverter.ToInt32(buff, iCurrentOffset);
                iCurrentOffset += sizeof(Int32);
                for (int iUid = 0; iUid < numErasedUids; iUid++)
                {
                    Array.Copy(buff, iCurrentOffset, idBytes, 0, 16);
                    iCurrentOffset += 16;
                    _erasedItems.Add(new Guid(idBytes));
                }
                
                int numModifiedUids = BitConverter.ToInt32(buff, iCurrentOffset);
                iCurrentOffset += sizeof(Int32);
                for (int iUid = 0; iUid < numModifiedUids; iUid++)
                {
                    Array.Copy(buff, iCurrentOffset, idBytes, 0, 16);
                    iCurrentOffset += 16;
                    _changedItems.Add(new Guid(idBytes));
                }
                
                int numNewUids = BitConverter.ToInt32(buff, iCurrentOffset);
                iCurrentOffset += sizeof(Int32);
                for (int iUid = 0; iUid < numNewUids; iUid++)
                {
                    Array.Copy(buff, iCurrentOffset, idBytes, 0, 16);
                    iCurrentOffset += 16;
                    _newItems.Add(new Guid(idBytes));
                }

                int objectsToRead = BitConverter.ToInt32(buff, iCurrentOffset);
                iCurrentOffset += sizeof(Int32);

                // A read-only stream over the same array handles the variable-length descriptor
                // records; adding fsdBytesRead keeps iCurrentOffset pointing just past them.
                MemoryStream buffStream = new MemoryStream(buff, false);
                buffStream.Position = iCurrentOffset;

                _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>(objectsToRead);
                for (int i = 0; i < objectsToRead; i++)
                {
                    FilerObjectSaveDescriptor fsd = new FilerObjectSaveDescriptor();
                    int fsdBytesRead = 0;
                    bool bFsdRead = fsd.LoadFrom(buffStream, ref fsdBytesRead);
                    SCAssert.Assert(bFsdRead, "Error reading filer object data");
                    iCurrentOffset += fsdBytesRead;                    
                    // Entries are keyed by the descriptor's Id; Dictionary.Add throws if two
                    // records carry the same Id.
                    _objectsData.Add(fsd.Id, fsd);
                }

                // Only buffers with a version above 5 contain the profile section; older ones end
                // after the descriptor data.
                if (version > 5)
                {
                    int iNumberOfProfiles = BitConverter.ToInt32(buff, iCurrentOffset);
                    iCurrentOffset += sizeof(Int32);
                    buffStream.Position = iCurrentOffset;

                    for (int iProfileIdx = 0; iProfileIdx < iNumberOfProfiles; ++iProfileIdx)
                    {
                        int iBytesRead = 0;
                        ProfileType pt = ProfileType.LoadFrom(buffStream, out iBytesRead);
                        iCurrentOffset += iBytesRead;
                        // A profile that fails to load asserts and is left out, but its bytes were
                        // already counted, so reading continues at the right offset.
                        if (null != pt)
                        {
                            _profilesData.Add(pt.InternalName, pt);
                        }
                        else
                        {
                            SCAssert.Assert(false, "Error building AS (dynamic) profile");
                        }
                    }
                }

                // Only version 7 buffers with at least 16 bytes left carry a trailing 16-byte
                // block, which the offset skips without reading.
                if (version < 8 && version > 6 && buff.Length > iCurrentOffset && buff.Length - iCurrentOffset > 15)
                {
                    iCurrentOffset += 16;
                    // extended storage not supported anymore
                }

                // A correct read consumes the buffer exactly; any leftover or overrun shows up
                // here.
                SCAssert.Assert(buff.Length == iCurrentOffset, "Error reading increment");
            }
            else
            {
                // No buffer means an empty increment with a fresh id and no object data.
                _incrementId = Guid.NewGuid();
                _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
            }
        }

        #endregion

        #region Change resolution : Internal Uid -> Data Store

        /// <summary>
        /// Internal work sharing implementation detail - 
        /// The work-sharing instance tables records changes based on current session internal ids.
        /// This makes possible application of different internal changes to different files.This is done by first
        /// converting internal ids to files ids (rvt or dwg) and store the objects properties into binary data. 
        /// At a time when no changes are done to the current session data, the second step is done
        /// - storage data is applied as needed
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="bAutoResolveDependencies"></param>
        internal void ResolveChanges(ARDB.Document doc, bool bAutoResolveDependencies = false)
        {
            // Earlier captured object data is discarded and rebuilt from the live model. Profiles
            // are not reset, so dynamic profiles found here are added to the ones already held.
            _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();

            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(doc);
            if(attachments != null)
            {
                // we want read only guaranteed transactioned messages (don't disrupt user!)
                using (FabricationReadOnlyTransaction fsrt = new FabricationReadOnlyTransaction(doc))
                {
                    RvtExtLink rvtUidCalls = attachments.RevitLink;
                    if(rvtUidCalls != null)
                    {
                        HashSet<Guid> setAddedItems = null; // only new items add current changed/new items dependencies
                        // Dependencies are collected only when a set exists; GetObjectData skips
                        // the dependency walk when it receives null.
                        if (bAutoResolveDependencies) // auto resolve only neded for erased objects (at InitData time, we have an empty database)
                        {
                            setAddedItems = new HashSet<Guid>();
                        }

                        // check changed objects
                        foreach (Guid uid in _changedItems)
                        {
                            GetObjectData(uid, rvtUidCalls, setAddedItems);
                        }
                        // Every changed id must produce exactly one descriptor. If an object could
                        // not be found, the counts differ and this assertion fires.
                        SCAssert.Assert(_changedItems.Count == _objectsData.Count, "Changed items were not properly resolved");

                        if (setAddedItems != null)
                        {
                           // With dependency collection on, changed objects are expected to pull
                           // in nothing, since only new items may grow the increment.
                           SCAssert.Assert(setAddedItems.Count == 0, "Dependencies acquired for changed objects could lead to problems");
                        }
                        
                        // check added objects
                        foreach (Guid uid in _newItems)
                        {
                            GetObjectData(uid, rvtUidCalls, setAddedItems);
                        }

                        if( setAddedItems != null )
                        {
                            // Dependencies found through new objects become new items themselves,
                            // which keeps the count check below true. Example: one new atomic
                            // element whose connection drives a passive object with a parameter
                            // set and a non-null rule yields five descriptors, and the new set
                            // grows from 1 to 5.
                            _newItems.UnionWith(setAddedItems);
                        }

                        //all records must be acquired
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
        /// It used to be part A to work-sharing operations - resolving internal ad-hoc ids
        /// </summary>
        /// <param name="rps"></param>
        private void GetRuleParameterSetData(RuleParameterSet rps, RvtExtLink rel, HashSet<Guid> dependencies)
        {
            // Skips ids already new, changed or captured, so a parameter set shared by several
            // objects is saved once. The dependencies set must be non-null here; callers only
            // reach this when GetObjectData received one.
            Guid uid = rps.GetUniqueId();
            if (!_newItems.Contains(uid) && !_changedItems.Contains(uid) && !_objectsData.ContainsKey(uid))
            {
                SCAssert.Assert(Guid.Empty != uid, "Rule parameter set has bad uid");
                SCAssert.Assert(!_erasedItems.Contains(uid), "Object depends on deleted rule parameter set");
                FilerObjectSaveDescriptor fsd = new FilerObjectSaveDescriptor(rps, rel.ExtUidDictionary);
                _objectsData[uid] = fsd;
                dependencies.Add(uid);
            } 
        }
        /// <summary>
        /// It used to be part A to work-sharing operations - resolving internal ad-hoc ids
        /// </summary>
        /// <param name="cr"></param>
        private void GetConstructionRuleData(ConstructionRule cr, RvtExtLink rel, HashSet<Guid> dependencies)
        {
            // A null rule is allowed and adds nothing.
            if (null != cr)
            {
                Guid uid = cr.GetUniqueId();
                if (!_newItems.Contains(uid) && !_changedItems.Contains(uid) && !_objectsData.ContainsKey(uid))
                {
                    SCAssert.Assert(Guid.Empty != uid, "Construction rule has bad uid");
                    SCAssert.Assert(!_erasedItems.Contains(uid), "Object depends on deleted construction rule");
                    FilerObjectSaveDescriptor fsd = new FilerObjectSaveDescriptor(cr, rel.ExtUidDictionary);
                    SCAssert.Assert(Guid.Empty != fsd.Id, "Incorrect object data acquired for work-sharing");
                    _objectsData[uid] = fsd;
                    dependencies.Add(uid);
                }
            }
        }

        /// <summary>
        /// Captures the passive object, then its parameter set and rule, each recorded as a
        /// dependency unless already known.
        /// </summary>
        private void GetPassConObjData(PassiveConstructionObject pco, RvtExtLink rel, HashSet<Guid> dependencies)
        {
            Guid uid = pco.GetUniqueId();
            if (!_newItems.Contains(uid) && !_changedItems.Contains(uid) && !_objectsData.ContainsKey(uid))
            {
                SCAssert.Assert(Guid.Empty != uid, "Pass conn obj has bad uid");
                SCAssert.Assert(!_erasedItems.Contains(uid), "Object depends on deleted passive construction object");
                FilerObjectSaveDescriptor fsd = new FilerObjectSaveDescriptor(pco, rel.ExtUidDictionary);
                _objectsData[uid] = fsd;
                dependencies.Add(uid);

                GetRuleParameterSetData(pco.ParameterSet, rel, dependencies);
                GetConstructionRuleData(pco.Rule, rel, dependencies);
            }
        }

        /// <summary>
        /// Captures the connection once, then every non-null object it drives, each with that
        /// object's parameter set and rule.
        /// </summary>
        private void GetConnectionData(Connection conn, RvtExtLink rel, HashSet<Guid> dependencies)
        {
            var uid = conn.GetUniqueId();
            if(!_newItems.Contains(uid) && !_changedItems.Contains(uid) && !_objectsData.ContainsKey(uid))
            {
                SCAssert.Assert(Guid.Empty != uid, "Rule parameter set has bad uid");
                SCAssert.Assert(!_erasedItems.Contains(uid), "Object depends on deleted connection");
                FilerObjectSaveDescriptor fsd = new FilerObjectSaveDescriptor(conn, rel.ExtUidDictionary);
                _objectsData[uid] = fsd;
                dependencies.Add(uid);

                for(int i= 0, iLenght= conn.NumberOfDrivenConObj; i < iLenght; ++i)
                {
                    PassiveConstructionObject drivenObject = conn.GetDrivenConObj(i);
                    if(null != drivenObject)
                    {
                        GetPassConObjData(drivenObject,rel,dependencies);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the stable id to the external handle, loads the object and stores its descriptor,
        /// overwriting any earlier one. An empty handle asserts; a handle that finds no object adds
        /// nothing, which the count checks in ResolveChanges then report.
        /// </summary>
        private void GetObjectData(Guid uid, RvtExtLink rel, HashSet<Guid> dependencies)
        {
            string strRvtId = rel.GetExtHandle(uid);
            if (!String.IsNullOrWhiteSpace(strRvtId))
            {
                // !!! AS 2020 and higher - all FilerObjects are NOT recognised as RuleParameterSets (like in AS 2019 and lower)
                FilerObject fo = FilerObject.GetFilerObjectByHandle(strRvtId);
                if (null != fo)
                {
                    FilerObjectSaveDescriptor fsd = new FilerObjectSaveDescriptor(fo, rel.ExtUidDictionary);
                    _objectsData[uid] = fsd;

                    Beam beam = fo as Beam;
                    if (null != beam)
                    {
                        var pt = beam.GetProfType();
                        // Only dynamic profiles are kept, once per internal name, so ApplyImpl can
                        // register them on the target model.
                        if (pt.IsDynamic)
                        {
                            string intName = pt.InternalName;
                            if (!_profilesData.ContainsKey(intName))
                               _profilesData.Add(intName, pt);
                        }
                    }

                    // The dependency walk covers two cases: a passive object pulls in its
                    // parameter set and rule, and an atomic element pulls in its connection with
                    // the objects it drives. Other object types add no dependencies.
                    if (dependencies != null)
                    {
                        ConstructionElement ce = fo as ConstructionElement;
                        if (null != ce)
                        {
                            PassiveConstructionObject pco = ce as PassiveConstructionObject;
                            if (null != pco)
                            {
                                GetRuleParameterSetData(pco.ParameterSet, rel, dependencies);
                                GetConstructionRuleData(pco.Rule, rel, dependencies);
                            }
                            else
                            {
                                AtomicElement atomic = ce as AtomicElement;
                                if(null != atomic)
                                {
                                    Connection conn = atomic.GetConnection();
                                    if(null != conn)
                                    {
                                        GetConnectionData(conn,rel, dependencies);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                SCAssert.Assert(false, "Work-sharing: object data is missing");
            }
        }
        #endregion
        #region Change Resolution : Data Store -> Current Session
        /// <summary>
        /// Apply changes to a open steel model file - no checks performed here
        /// </summary>
        /// <param name="asDict">the UidDictionary of the open steel model</param>
        private void ApplyImpl(UidDictionary asDict)
        {
            bool bAnyChanges = false;

            // Dynamic profiles are registered first, before any erasure, addition or update, so
            // they are already known when captured beam data that uses them is applied.
            foreach (ProfileType pt in _profilesData.Values)
            {
                ProfilesManager.RegisterDynamic(pt);
            }

            foreach (Guid uid in _erasedItems)
            {
                // An erased id that the dictionary cannot map asserts; a handle that no longer
                // finds an object is skipped quietly.
                string strHandle = asDict.GetHandle(uid);
                if (!String.IsNullOrWhiteSpace(strHandle))
                {
                    FilerObject fo = FilerObject.GetFilerObjectByHandle(strHandle);
                    if (null != fo)
                    {
                        // SkipEraseEnvironment is set only for the duration of DelFromDb and then
                        // restored to its earlier value.
                        bool bFoSEE = fo.SkipEraseEnvironment;
                        fo.SkipEraseEnvironment = true;

                        fo.DelFromDb();
                        fo.SkipEraseEnvironment = bFoSEE;
                        // Only erasures set this flag; additions and updates go through the proxy,
                        // whose work ends when it is disposed at the end of the using block.
                        bAnyChanges = true;
                    }
                }
                else
                {
                    SCAssert.Assert(false, "Failed to erase needed object");
                }
            }

            using (ASModelProxy asmp = new ASModelProxy(asDict))
            {
                if (_newItems.Count > 0 && null != _objectsData)
                {
                    // The list is sized to the total descriptor count as an upper bound. A new id
                    // without data asserts and is left out, while the rest are still added.
                    List<FilerObjectSaveDescriptor> lsAdd = new List<FilerObjectSaveDescriptor>(_objectsData.Count);
                    foreach (Guid uid in _newItems)
                    {
                        FilerObjectSaveDescriptor fd;
                        if(_objectsData.TryGetValue(uid, out fd))
                        {
                            lsAdd.Add(fd);
                        }
                        else
                        {
                            SCAssert.Assert(false, "Cannot add new object - object data is missing");
                        }
                    }
                    asmp.AddNewObjects(lsAdd);
                }
                if (_changedItems.Count > 0 && null != _objectsData)
                {
                    // Updates follow additions, using the same lookup rule: every changed id needs
                    // captured data, and ids without it are skipped after an assertion.
                    List<FilerObjectSaveDescriptor> lsAdd = new List<FilerObjectSaveDescriptor>(_objectsData.Count);
                    foreach (Guid uid in _changedItems)
                    {
                        FilerObjectSaveDescriptor fd;
                        if (_objectsData.TryGetValue(uid, out fd))
                        {
                            lsAdd.Add(fd);
                        }
                        else
                        {
                            SCAssert.Assert(false, "Cannot apply change - object data is missing");
                        }
                    }
                    asmp.UpdateObjects(lsAdd);
                }
            }
            if(bAnyChanges)
            {
                // The dictionary is marked dirty only when something was erased here.
                asDict.SetDirty();
            }
        }
        /// <summary>
        /// Wrapper over the implementation which takes care of the opening steel model, and also, if necessary, 
        /// make the changes using read/write transaction.
        /// </summary>
        /// <param name="attachments"></param>
        /// <returns></returns>
        internal bool ApplyTo(SteelAttDocument attachments)
        {
            // If there are no changes, or no attachments, database or dictionary, nothing is
            // applied.
            bool bOk = true;

            if(AnyChanges())
            {
                if (attachments != null && attachments.Db != null)
                {
                    UidDictionary asDict = attachments.Db.getUidDictionary();
                    if (null != asDict)
                    {
                        // need to add filer object 
                        if (FabricationOnlyTransaction.IsWriteTransactionStarted(attachments.RvtDoc))
                        {
                            ApplyImpl(asDict);
                        }
                        else
                        {
                            using (DocumentAccess asDoc = SteelModelManager.Instance.GetASLowLevelModelAccess(attachments,false))
                            {
                                ApplyImpl(asDict);
                                asDoc.Commit();
                            }
                        }
                    }
                }
            }

            return bOk;
        }
        #endregion
        #region Helpers
        /// <summary>
        /// Returns null when there are no changes or no attachments. Only changed ids are mapped to
        /// Revit elements, because new and erased objects have no existing element to redraw; ids
        /// that map to InvalidElementId are dropped, so the set can be empty.
        /// </summary>
        public HashSet<ARDB.ElementId> GetElementsToRedraw(ARDB.Document doc)
        {
            if (!AnyChanges())
                return null;
            SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(doc);
            if (attachments == null)
                return null;
            // gather existing elements not wanting any new stuff that was erased in the meantime
            HashSet<ARDB.ElementId> hashIds = new HashSet<ARDB.ElementId>();
            if (_changedItems.Count > 0)
            {
                foreach (Guid uid in _changedItems)
                {
                    ARDB.ElementId eid = attachments.RevitLink.GetRevitId(uid);
                    if (eid != ARDB.ElementId.InvalidElementId)
                        hashIds.Add(eid);
                }
            }
            return hashIds;
        }

        /// <summary>
        /// Returns null when no id set holds anything, even though the changed set itself exists;
        /// otherwise it hands out the live set, so callers that modify it modify this increment.
        /// </summary>
        public HashSet<Guid> GetChangedItemsGuids()
        {
            if (!AnyChanges())
                return null;
            return _changedItems;
        }
        #endregion

        #region private properties
        // internal object for the increment
        private Guid _incrementId = Guid.Empty;

        internal Guid Id { get { return _incrementId; } }

        /// <summary>
        /// The three sets hold stable ids. _objectsData maps ids to captured save descriptors for
        /// new and changed objects and their dependencies; _profilesData maps profile internal
        /// names to dynamic profiles.
        /// </summary>
        private HashSet<Guid> _changedItems;
        internal HashSet<Guid> ChangedItems { get { return _changedItems; } }

        private HashSet<Guid> _newItems;
        internal HashSet<Guid> NewItems{get {return _newItems;}}

        private HashSet<Guid> _erasedItems;
        internal HashSet<Guid> ErasedItems{get{return _erasedItems;}}

        private Dictionary<Guid, FilerObjectSaveDescriptor> _objectsData;

        private Dictionary<string, ProfileType> _profilesData;
        #endregion


    #region IDisposable Support
    /// <summary>
    /// Guards against running the cleanup twice when both Dispose and the finalizer are reached.
    /// </summary>
    private bool disposedValue=false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Descriptors and profiles are disposed only on the explicit Dispose path, not
                    // from the finalizer, where other managed objects may already be finalized.
                    if (null != _objectsData)
                    {
                        foreach (FilerObjectSaveDescriptor fsd in _objectsData.Values)
                        {
                            fsd.Dispose();
                        }
                    }
                    if(null != _profilesData)
                    {
                        foreach(ProfileType pt in _profilesData.Values)
                        {
                            pt.Dispose();
                        }
                    }
                }
                // The references are cleared on both paths, so the increment cannot be used after
                // disposal: AnyChanges and the other members would dereference null sets.
                _objectsData = null;
                _profilesData = null;

                _changedItems = null;
                _newItems = null;
                _erasedItems = null;

                disposedValue = true;
            }
        }
        /// <summary>
        /// The finalizer only clears references, since it calls Dispose with false.
        /// </summary>
        ~SteelModelChangesIncrement()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Cleanup has already run, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Written as the first field of every buffer; SetFromBinaryData accepts any version up to
        /// this value and uses it to choose which optional sections to read.
        /// </summary>
        static private ushort nsVersion = 8;
    }
}
