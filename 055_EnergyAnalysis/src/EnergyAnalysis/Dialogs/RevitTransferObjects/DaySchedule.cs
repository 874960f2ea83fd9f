namespace EnergyAnalysis.Dialogs.RevitTransferObjects
{
    /// <summary>
    /// One day of usage: the fraction (0 to 1) of each of its 24 hours, hour i at index i.
    /// </summary>
    public class DaySchedule
    {
        private readonly double[] m_hours = new double[24];

        public string Name { get; set; }

        public double this[int hour]
        {
            get { return m_hours[hour]; }
            set { m_hours[hour] = value; }
        }
    }
}
