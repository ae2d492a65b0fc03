using MeldeTia.Interfaces;

namespace MeldeTia.Models
{
    /// <summary>
    /// One place on the map: a salon or an associate.
    /// </summary>
    public class Monkey : IMapModel
    {
        public string Name { get; set; }
        public string Details { get; set; }
        public ILocation Location { get; set; }
        public string ImageUrl { get; set; }
        public string ImagePin { get; set; }
        public string Level { get; set; }
        public int IdSalon { get; set; }
    }
}
