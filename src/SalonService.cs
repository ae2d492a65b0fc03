/*
 * Holds one salon service offering as plain get/set properties with no logic. price is a decimal,
 * so amounts keep exact decimal values instead of binary floating point.
 */
namespace MeldeTia
{
    public class SalonService
    {

        #region Atributos
        public int idRel { get; set; }
        public int idSalon { get; set; }
        public string name { get; set; }
        public int serviceType { get; set; }
        public string description { get; set; }
        public decimal price { get; set; }
        public int executionTime { get; set; }
        public string nameSalon { get; set; }
        public string photo { get; set; }
        public int isFree { get; set; }
        #endregion
        public SalonService()
        {
        }
    }
}
