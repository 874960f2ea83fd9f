using System;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Represents a measurement description that will be associated with the results.
    /// </summary>
    public class MeasurementDescription
    {
        private string name;
        private ForgeTypeId displayUnitType;
        private ForgeTypeId unitType;
        private MeasurementResultType resultType;
        /// <summary>
        /// Empty until it is assigned or first requested through GetSchemaGuid.
        /// </summary>
        internal string schemaGuid;
        private MeasurementDependencyType dependencyType;

        /// <summary>
        /// False unless it is set by the full constructor or through HasResults.
        /// </summary>
        internal bool hasResults = false;

        /// <summary>
        /// Constructs a MeasurementDescription object with the given attributes.
        /// </summary>
        /// <param name="name">The name of this measurement.</param>
        /// <param name="displayUnitType">The display unit.</param>
        /// <param name="unitType">The native unit.</param>
        /// <param name="resultType">The type of the result.</param>
        /// <param name="dependencyType">The type of dependency.</param>
        /// <param name="guid">The unique id schema Guid of this description.</param>
        /// <param name="hasResults">Whether this description has results in the current document.</param>
        internal MeasurementDescription(string name, ForgeTypeId displayUnitType, ForgeTypeId unitType, MeasurementResultType resultType,
                MeasurementDependencyType dependencyType, string guid, bool hasResults)
            : this(name, displayUnitType, unitType, resultType, dependencyType)
        {
            // Runs after the shorter constructor has set schemaGuid to empty. A null or empty guid
            // here still leads GetSchemaGuid to generate one.
            this.schemaGuid = guid;
            this.hasResults = hasResults;
        }

        /// <summary>
        /// Constructs a MeasurementDescription object with the given attributes.  This constructor will create a unique id scheme Guid.
        /// </summary>
        /// <param name="name">The name of this measurement.</param>
        /// <param name="displayUnitType">The display unit.</param>
        /// <param name="unitType">The native unit.</param>
        /// <param name="resultType">The type of the result.</param>
        /// <param name="dependencyType">The type of dependency.</param>
        internal MeasurementDescription(string name, ForgeTypeId displayUnitType, ForgeTypeId unitType, MeasurementResultType resultType,
        MeasurementDependencyType dependencyType)
        {
            this.name = name;
            this.displayUnitType = displayUnitType;
            this.unitType = unitType;
            this.resultType = resultType;
            // Empty means no schema id exists yet; GetSchemaGuid creates one on first use.
            this.schemaGuid = "";
            this.dependencyType = dependencyType;
        }

        /// <summary>
        /// The name of this measurement.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The display unit.
        /// </summary>
        public ForgeTypeId DisplayUnitType
        {
            get { return displayUnitType; }
            // The display unit can be changed internally after construction; the native unit
            // cannot.
            internal set { displayUnitType = value; }
        }

        /// <summary>
        /// The native unit.
        /// </summary>
        public ForgeTypeId UnitType
        {
            get { return unitType; }
        }

        /// <summary>
        /// The result type of this measurement.
        /// </summary>
        public MeasurementResultType ResultType
        {
            get { return resultType; }
        }

        /// <summary>
        /// Creates the id on first call and stores it, so every later call returns the same string.
        /// Guid.ToString gives the hyphenated 36-character form.
        /// </summary>
        internal string GetSchemaGuid()
        {
            if (String.IsNullOrEmpty(schemaGuid))
            {
                schemaGuid = Guid.NewGuid().ToString();
            }

            return schemaGuid;
        }

        /// <summary>
        /// Whether this measurement depends on an element or an host object.
        /// </summary>
        public MeasurementDependencyType DependencyType
        {
            get { return dependencyType; }
        }

        /// <summary>
        /// Whether this description has results in the current document.
        /// </summary>
        public bool HasResults
        {
            get { return hasResults; }
            internal set { hasResults = value; }
        }
    }
}
