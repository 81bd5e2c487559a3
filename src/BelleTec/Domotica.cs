using SQLite;

namespace BelleTec;

/// <summary>
/// Un impianto domotico salvato nel database locale
/// </summary>
public class Domotica
{
    [PrimaryKey, AutoIncrement]
    public int ID { get; set; }
    public string nome { get; set; }
    public string host { get; set; }
    public string porta { get; set; }
    public string user { get; set; }
    public string pass { get; set; }
}
