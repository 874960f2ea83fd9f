/*
 * Caches, for each main steel element, the subelements it drives, keyed by unique id, and keeps a
 * reverse map from each subelement back to its main element. IntegrateElement walks an element up
 * its driving chain to its top owner, drops any cached group touching that owner, and rebuilds the
 * group by recursively collecting drivens and features from the model. GetSubelementsIds instead
 * fills an uncached group from data stored on the element. Both maps are written together through
 * Update and cleared together through Reset, so a main element and its subelements enter and leave
 * the cache as one group. Rebuild combines these steps and then assigns Revit sub-ids, reusing
 * stored ones so that existing subelements keep their numbers.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.ConstructionTypes;
using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
using Autodesk.Revit.DB;
using Autodesk.SteelConnectionsDB.Utils;
#endregion

namespace Autodesk.SteelConnectionsDB
{
  /// <summary>
  /// The two dictionaries at the end form a two-way index: a guid is a key in _main2Subelements
  /// when it is a cached main element, and a key in _subelement2Main when it is one of the cached
  /// subelements. Update asserts if a guid shows up as both.
  /// </summary>
  internal class SubelementsInfo
  {
		/// <summary>
		/// The same instance is held in the cached group dictionary and is changed in place when
		/// Revit sub-ids are assigned.
		/// </summary>
		internal class SubelementInfo
		{
			public Guid subId;      // AS unique id of the element
			/// <summary>
			/// Stays -1 until BuildSubelementsIds(main, old) or data loaded in GetSubelementsIds
			/// gives it a value.
			/// </summary>
			public int  rvtSubId = -1;		// Revit id of the element. Taken from a qt to eliminate the possibility of repetition
			public Guid directParentId;  // AS unique id of the element that the subelement is driven by (passive usually)
		}

    /// <summary>
    /// Inputs that resolve to the same group add only one main element, because the output is a
    /// set.
    /// </summary>
    internal void GetMainElements( ISet<Guid> elements, out ISet<Guid> mainElements, out ISet<Guid> missingElements )
    {
      mainElements = new HashSet<Guid>();
      missingElements = new HashSet<Guid>();
      foreach ( Guid elId in elements )
      {
        Guid mainId = GetMainElement( elId );
        if ( System.Guid.Empty != mainId )
          mainElements.Add( mainId );
        else
          missingElements.Add( elId );
      }
    }

    /// <summary>
    /// Looks only at the cache: a cached main maps to itself, a cached subelement maps to its main,
    /// and anything else, including Guid.Empty, maps to Guid.Empty.
    /// </summary>
    internal Guid GetMainElement( Guid element )
    {
      Guid mainId = System.Guid.Empty;
      if ( Guid.Empty != element )
      {
        if ( _main2Subelements.ContainsKey( element ) )
          mainId = element;
        else
        {
          if ( _subelement2Main.TryGetValue( element, out Guid tmpId ) )
            mainId = tmpId;
        }
      }
      return mainId;
    }

		/// <summary>
		/// Returns -1 when the element is not cached, or when it has no entry among its main's
		/// subelement values.
		/// </summary>
		internal int GetRvtSubelementId( Guid element )
		{
			int rvtId = -1;
			Guid mainId = GetMainElement( element );
			IDictionary<Guid, SubelementInfo> subelements = null;
			if( _main2Subelements.TryGetValue( mainId, out subelements ) )
			{
				// Scans the values rather than indexing by key because the match is on subId; the
				// entries built in this class use their key as subId.
				foreach( var subelement in subelements.Values )
				{
					if (subelement.subId == element )
						rvtId = subelement.rvtSubId;
				}
			}
			return rvtId;
		}

		/// <summary>
		/// Finds the top owner of the element, then drops the cached group containing that owner
		/// and rebuilds it from the model. Returns the owner's id, or Guid.Empty if the object is
		/// missing or not user relevant, if an owner is not a ConstructionElement, or if the
		/// rebuild reports failure.
		/// </summary>
		internal Guid IntegrateElement( Document doc, Guid element )
		{
			Guid mainElement = Guid.Empty;
			SteelAttDocument steelAtts = SteelModelManager.Instance.GetAttachments( doc );
			if ( null != steelAtts )
			{
				// Model reads run inside a read-only transaction; any exception is reported
				// through the assert and leaves mainElement empty.
				using ( new FabricationReadOnlyTransaction( doc ) )
				{
					try
					{
						FilerObject fo = SteelModelManager.Instance.GetASObject( doc, element );
						if ( null != fo && SteelDwgServices.IsUserRelevantObject( fo ) )
						{

							ConstructionElement ce = fo as ConstructionElement;
							bool done = true;
							bool restarted = false;
							// Walks up to the top owner. A feature driven by a connection object
							// is re-rooted once at the feature's owner instead, so the outer loop
							// runs a second pass from that owner; a connection object reached
							// again is kept.
							while ( done )
							{
								while ( null != ce )
								{
									// A driving passive object takes priority over a feature's
									// owner at each step; the climb stops at an object that has
									// neither.
									if ( ce.HasDrivingPassiveConstructionObject )
										ce = ce.DrivingPassiveConstructionObject;
									else
									{
										Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject featObj = ce as Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject;
										if ( null != featObj )
											ce = featObj.GetOwner() as ConstructionElement;
										else
											break;
									}
								}
								// Clearing done ends the outer loop unless the check below asks
								// for the single second pass.
								done = false;
								if ( !restarted && ce is Autodesk.AdvanceSteel.ConstructionTypes.ConnectionConstructionObject )
								{
									Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject featObj = fo as Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject;
									if ( null != featObj )
									{
										ce = featObj.GetOwner() as ConstructionElement;
										done = true;
										restarted = true;
									}
									else
										SCAssert.Assert( false, "What other that a feat can a concon drive?" );
								}
							}
							// ce is null here when a feature's owner was not a
							// ConstructionElement, and then mainElement stays empty.
							if ( null != ce )
								mainElement = ce.GetUniqueId();
						}
					}
					catch ( System.Exception exc )
					{
						SCAssert.Assert( false, exc );
					}
				}
				if ( Guid.Empty != mainElement )
				{
					// Reset removes whatever group the owner belongs to, so the private
					// BuildSubelementsIds, which skips mains that are still cached, is certain to
					// recompute it.
					Reset( mainElement );
					if ( !BuildSubelementsIds( doc, mainElement ) )
						mainElement = Guid.Empty;
				}
			}

			return mainElement;
		}

		/// <summary>
		/// Collects the group for mainElement from the model and caches it. Returns false, leaving
		/// the cache unchanged, when mainElement is empty, already cached, or not a user relevant
		/// object.
		/// </summary>
		private bool BuildSubelementsIds( Document doc, Guid mainElement )
    {
      IDictionary<Guid, SubelementInfo> drivens = new Dictionary<Guid, SubelementInfo>();
      bool mainElementProcessed = false;
      // TryGetValue sets drivens to null when it fails, which is why a new dictionary is created
      // again below.
      if ( Guid.Empty != mainElement && !_main2Subelements.TryGetValue( mainElement, out drivens ) )
      {
				drivens = new Dictionary<Guid, SubelementInfo>();
				// collect drivens
				SteelAttDocument steelAtts = SteelModelManager.Instance.GetAttachments( doc );
				if ( null != steelAtts )
				{

					using ( new FabricationReadOnlyTransaction( doc ) )
          {
            try
            {
              FilerObject fo = SteelModelManager.Instance.GetASObject( doc, mainElement );
              if ( SteelDwgServices.IsUserRelevantObject( fo ) )
              {
                mainElementProcessed = true;
                ConstructionElement ce = fo as ConstructionElement;
                // Exceptions thrown here are caught by the handler below; mainElementProcessed is
                // already true by then, so whatever was collected is still stored through Update.
                if ( null != ce && ce.HasDrivingPassiveConstructionObject)
                  throw new ArgumentException( "You should not ask for the subelements of a subelement" );
                // If the element is still recorded as a subelement of another main, and that
                // main's object no longer exists in the model, the old group is dropped from both
                // maps before the new one is built. If the old main still exists, the request is
                // rejected.
                if(_subelement2Main.TryGetValue(mainElement, out Guid mainCandidate ) )
                {
                  // the element was and still is a subelement, but we may have the new graph
                  // a passive is not a main element
                  FilerObject newElement = SteelModelManager.Instance.GetASObject( doc, mainCandidate );
                  if(null!=newElement)
                    throw new ArgumentException( "You should not ask for the subelements of a subelement" );
                  if (_main2Subelements.TryGetValue( mainCandidate, out IDictionary<Guid, SubelementInfo> oldGraph ) )
                  {
                    foreach ( KeyValuePair<Guid, SubelementInfo> el in oldGraph )
                    {
                      _subelement2Main.Remove( el.Key );
                    }
                    _main2Subelements.Remove( mainCandidate );
                  }
                  else
                    SCAssert.Assert( false, "Inconsistent subelements info" );
                }
                GetDrivens( fo, ref drivens );
              }
            }
            catch ( System.Exception exc )
            {
              SCAssert.Assert( false, exc );
            }
          }
        }
        if(mainElementProcessed)
          Update( mainElement, drivens );
      }
      return mainElementProcessed;
    }

    /// <summary>
    /// Returns the cached group, or fills it from data stored on the element via
    /// LoadSubelementsData, copying each entry with its key as subId. Returns a new empty
    /// dictionary for a known subelement, a missing object or a failure. A cached group is returned
    /// as the same instance the cache holds, so changes to it show in the cache.
    /// </summary>
    internal IDictionary<Guid, SubelementInfo> GetSubelementsIds( Document doc, Guid mainElement )
    {
      // If the drivens are computed, return the dictionary. Otherwise, compute drivens into dictionary and then return
      IDictionary<Guid, SubelementInfo> drivens = null;
      if ( Guid.Empty != mainElement )
      {
        _main2Subelements.TryGetValue( mainElement, out drivens );
      }

      if ( null == drivens )
      {
        if ( _subelement2Main.ContainsKey( mainElement ) )
          SCAssert.Assert( false, "Should not ask for a subelement of a subelement" );
        else
        {
          SteelAttDocument steelAtts = SteelModelManager.Instance.GetAttachments( doc );
          if ( null != steelAtts )
          {
            using ( new FabricationReadOnlyTransaction( doc ) )
            {
              try
              {
                FilerObject fo = SteelModelManager.Instance.GetASObject( doc, mainElement );
                if ( null != fo )
                {
                  IDictionary<Guid, SubelementInfo> storedDrivens = AsyncRvtDataSerializer.LoadSubelementsData( fo );
                  drivens = new Dictionary<Guid, SubelementInfo>();
                  foreach ( KeyValuePair<Guid, SubelementInfo> pair in storedDrivens )
                  {
                    SubelementInfo subelInfo = new SubelementInfo()
                    {
                      subId = pair.Key,
                      rvtSubId = pair.Value.rvtSubId,
                      directParentId = pair.Value.directParentId
                    };
                    drivens.Add( pair.Key, subelInfo );
                  }
                  Update( mainElement, drivens );
                }
              }
              catch ( System.Exception exc )
              {
                SCAssert.Assert( false, exc );
              }
            }
          }
        }
      }
      if ( null == drivens )
        drivens = new Dictionary<Guid, SubelementInfo>();
     
      return drivens;
    }

    /// <summary>
    /// Passive objects contribute each driven that passes the Revit relevance filter and then
    /// recurse into it. Atomic elements contribute their features, with no recursion. Other kinds
    /// add nothing. directParentId is the object being expanded, so a driven of a driven records
    /// the intermediate object as its parent.
    /// </summary>
    private void GetDrivens( FilerObject fo, ref IDictionary<Guid, SubelementInfo> drivens )
    {
      if ( fo == null )
        return;
      Guid directParentId = fo.GetUniqueId();
      if ( fo is PassiveConstructionObject )
      {
        PassiveConstructionObject pco = fo as PassiveConstructionObject;
        if ( null != pco )
        {
          foreach ( Autodesk.AdvanceSteel.CADLink.Database.ObjectId oid in pco.Drivens )
          {
            FilerObject foItem = DatabaseManager.Open( oid );
            if ( null != foItem && SteelDwgServices.GetFilterForRvtUserRelevantObjects().Filter( foItem.Type() ) != 0 /*kNone*/)
            {
              Guid id = foItem.GetUniqueId();
              if ( System.Guid.Empty == id )
                SCAssert.Assert( false, "Unexpected element returned in driven" );
              else
              {
                // A subelement reached twice must come from the same parent. The later entry
                // overwrites the earlier one either way, with rvtSubId back at -1.
                if ( drivens.TryGetValue( id, out SubelementInfo existingEntry ) )
                  SCAssert.Assert( existingEntry.directParentId == directParentId, "Inconsistent duplicated subelement" );
                var subelInfo = new SubelementInfo() { subId = id, directParentId = directParentId };
                drivens[id] = subelInfo;
              }
              // treat case kOPBreakoutCutSA is subfeature of breakout cut // views falltru
              if ( !( ( foItem is UserAutoConstructionObject ) && ( pco is UserAutoConstructionObject ) ) )
                GetDrivens( foItem, ref drivens );
            }
          }
        }
      }
      else
      {
        if ( fo is AtomicElement )
        {
          AtomicElement atomicEl = fo as AtomicElement;
          if ( null != atomicEl )
          {
            var features = atomicEl.GetFeatures( false );
            foreach ( var featureId in features )
            {
              FeatureObject feature = DatabaseManager.Open( featureId ) as FeatureObject;
              // "is not" is true for a null driving object, so features with no driving object are
              // kept as well.
              if ( feature != null && feature.DrivingPassiveConstructionObject is not AutoConstructionObject )
              {
                Guid id = feature.GetUniqueId();
                if ( System.Guid.Empty == id )
                  SCAssert.Assert( false, "Unexpected element returned in driven" );
                else
                {
                  if ( drivens.TryGetValue( id, out SubelementInfo existingEntry ) )
                    SCAssert.Assert( existingEntry.directParentId == directParentId, "Inconsistent duplicated subelement" );
                  var subelInfo = new SubelementInfo() { subId = id, directParentId = directParentId  };
                  drivens[id] = subelInfo;
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Stores the dictionary itself rather than a copy, and points each of its keys back to
    /// mainElement; an empty id is ignored.
    /// </summary>
    private void Update( Guid mainElement, IDictionary<Guid, SubelementInfo> subelements )
    {
      if ( Guid.Empty != mainElement )
      {
        _main2Subelements[mainElement] = subelements;
        // keep track of def. elements
        foreach ( KeyValuePair<Guid, SubelementInfo> pair in subelements )
        {
          if ( _main2Subelements.ContainsKey( pair.Key ) )
          {
            SCAssert.Assert( false, "Subelements of current element are recorded as main elements as well" );
          }
          _subelement2Main[pair.Key] = mainElement;
        }
      }
    }

    /// <summary>
    /// Drops the whole group the element belongs to. Example: with M -&gt; {A, B}, Reset(A) removes
    /// A -&gt; M, then the M entry, then B -&gt; M, so GetMainElement(B) afterwards returns
    /// Guid.Empty. Unknown ids change nothing.
    /// </summary>
    internal void Reset( Guid element )
    {

			Guid mainElem = Guid.Empty;
      IDictionary<Guid, SubelementInfo> subelements = null;
      if ( _main2Subelements.TryGetValue( element, out subelements ) )
      {
        _main2Subelements.Remove( element );
			}
			else
			{
				if ( _subelement2Main.TryGetValue( element, out mainElem ) )
				{
					// The main's own entry is removed next, and its dictionary is kept in
					// subelements so the loop below can unmap the remaining members.
					_subelement2Main.Remove( element );
					// remove also the lists
					if ( _main2Subelements.TryGetValue( mainElem, out subelements ) )
						_main2Subelements.Remove( mainElem );
				}
			}

      // remove all the def. elements..
      if ( null != subelements )
      {
        foreach ( Guid subelement in subelements.Keys )
          _subelement2Main.Remove( subelement );
      }
    }
    internal void Reset( IEnumerable<Guid> elements )
    {
      foreach ( Guid element in elements )
      {
        Reset( element );
      }
    }

    internal void ResetAll()
    {
      // Both maps are cleared together so that neither keeps ids the other no longer knows.
      _main2Subelements.Clear();
      _subelement2Main.Clear();

    }

    /// <summary>
    /// Clears the cached entries for the reviewed ids and integrates each one again. The main
    /// elements they integrate into then get their Revit sub-ids matched against the stored data.
    /// </summary>
    internal void Rebuild( Document doc, HashSet<Guid> idsToReview )
    {
      // The reset happens even when the document has no steel attachments or Revit link, in which
      // case nothing is integrated again.
      Reset( idsToReview );
      SteelAttDocument steelAtts = SteelModelManager.Instance.GetAttachments( doc );
      if ( null != steelAtts )
      {
        // the attached link is valid.
        RvtExtLink rvtLinkInfo = steelAtts.RevitLink;
        if ( null != rvtLinkInfo )
        {
          var integratedMains = new HashSet<Guid>();
          foreach( var elementId in idsToReview )
          {
            Guid integratedMain = IntegrateElement( doc, elementId );
            if ( Guid.Empty != integratedMain )
              integratedMains.Add( integratedMain );
					}

					// Only the main elements that IntegrateElement returned qualify; irrelevant
					// ids are left out.
					var goodForSure = integratedMains.Intersect( _main2Subelements.Keys );
					// For each rebuilt main, sub-ids stored on its object are reused. The return
					// value of BuildSubelementsIds is not kept because it assigns rvtSubId on the
					// cached SubelementInfo instances themselves.
					foreach ( var id in goodForSure )
          {
            using ( new FabricationReadOnlyTransaction( doc ) )
            {
              try
              {
                FilerObject fo = SteelModelManager.Instance.GetASObject( doc, id );
                if ( null != fo )
                {
                  IDictionary<Guid, SubelementInfo> storedDrivens = AsyncRvtDataSerializer.LoadSubelementsData( fo );
                  BuildSubelementsIds( id, storedDrivens );
                }
              }
              catch ( System.Exception exc )
              {
                SCAssert.Assert( false, exc );
              }
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Assigns rvtSubId to each cached subelement of main. An id found in oldDictionary keeps its
    /// old number, copied as is, and the others get numbers above the largest old one. Example: old
    /// {A:3, B:7} and cached {A, B, C} give A=3, B=7, C=8; with no old dictionary they are numbered
    /// 1, 2, 3 in enumeration order.
    /// </summary>
    internal IDictionary<Guid, SubelementInfo> BuildSubelementsIds( Guid main, IDictionary<Guid, SubelementInfo> oldDictionary   )
    {
      IDictionary<Guid, SubelementInfo> ret = new Dictionary<Guid, SubelementInfo>();
      // Starting at 0 means new numbers begin at 1 or above, and negative old ids do not lower the
      // base.
      int maxRvtSubID = 0;
      if ( null != oldDictionary )
      {
        foreach ( SubelementInfo pair in oldDictionary.Values )
        {
          if ( maxRvtSubID < pair.rvtSubId )
            maxRvtSubID = pair.rvtSubId;
        }
      }

      IDictionary<Guid, SubelementInfo> drivens = null;
      if ( _main2Subelements.TryGetValue( main, out drivens ) )
      {
        foreach ( SubelementInfo pair in drivens.Values )
        {
          SubelementInfo oldSubInfo = null;
          if ( null == oldDictionary )
            pair.rvtSubId = ++maxRvtSubID;
          else
          {
            Guid subID = pair.subId;
            if ( oldDictionary.TryGetValue( subID, out oldSubInfo ) )
            {
              pair.rvtSubId = oldSubInfo.rvtSubId;
            }
            else
              pair.rvtSubId = ++maxRvtSubID;
          }
          ret[pair.subId] = pair;
        }
      }
      else
        SCAssert.Assert( false, "Computing subelements info for unknown main element" );
      // Holds the same cached instances keyed by subId, or is empty when main was not cached.
      return ret;
    }

    /// <summary>
    /// Main element id to its group of subelements, each keyed by subelement id.
    /// </summary>
    Dictionary<Guid, IDictionary<Guid, SubelementInfo>> _main2Subelements = new Dictionary<Guid, IDictionary<Guid, SubelementInfo>>();
    /// <summary>
    /// Subelement id to the main element whose group lists it; kept in step with _main2Subelements
    /// by Update and Reset.
    /// </summary>
    Dictionary<Guid, Guid> _subelement2Main = new Dictionary<Guid, Guid>();

  }
}
