/*
 * Location records: a township is a division-shaped Aid and Name plus a DivId field.
 */
namespace MyAdsPoster.Models
{
    public class TownshipObj: DivisionObj
    {
        public string DivId;
    }
    public class DivisionObj
    {
        public string Aid { get; set; }
        public string Name { get; set; }
    }
}
