namespace ValnoRo.Core.Unit.Directions.Models
{
    /// <summary>
    /// A map point in degrees.
    /// </summary>
    public class Location
    {
        public double Lat { get; set; }
        public double Lon { get; set; }
    }
}
