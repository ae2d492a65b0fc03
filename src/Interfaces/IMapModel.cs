/*
 * Data a map item exposes; AsPin reads Name, Details and Location, falling back to a default
 * position when Location is null.
 */
namespace MeldeTia.Interfaces {
    public interface IMapModel {
        string Name { get; set; }
        string Details { get; set; }
        ILocation Location { get; set; }
        string ImageUrl { get; set; }
        string ImagePin { get; set; }
        string Level { get; set; }
        int IdSalon { get; set; }
    }
}
