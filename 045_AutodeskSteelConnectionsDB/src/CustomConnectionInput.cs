/*
 * Holds the beams, beam ends, driven objects and removed objects, as ids, gathered as input for a
 * custom connection.
 */
using System.Collections.Generic;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Modelling;

namespace Autodesk.SteelConnectionsDB
{
    internal class CustomConnectionInput
    {
        public List<ObjectId> _beams = new List<ObjectId>();
        public List<Beam.eEnd> _beamEnds = new List<Beam.eEnd>();
        public List<ObjectId> _drivens = new List<ObjectId>();
        public List<ObjectId> _removedObjs = new List<ObjectId>();
    }
}
