using SQLite;

namespace BelleTec;

/// <summary>
/// Contiene tutti i metodi necessari all'utilizzo del database locale del programma
/// </summary>
public static class DatabaseTools
{
    static SQLiteAsyncConnection? db;

    /// <summary>
    /// Crea il database aysn se non esiste nelle cartelle di sistema, se esiste la connetto
    /// </summary>
    /// <returns></returns>
    static async Task Crea()
    {
        try
        {
            // Reuse the existing connection; only the first call opens the file and creates the
            // table.
            if (db != null)
            {
                return;
            }

            // Assigned before the table exists; if CreateTableAsync throws, it is cleared so the next
            // call creates the table again.
            db = new SQLiteAsyncConnection(Path.Combine(FileSystem.AppDataDirectory, "domotiche.db"));
            await db.CreateTableAsync<Domotica>();
        }
        catch (SQLiteException ex)
        {
            db = null;
        }
    }

    /// <summary>
    /// Aggiunge una elemento al database asyn
    /// </summary>
    /// <param name="dom"></param>
    /// <returns></returns>
    public static async Task Aggiungi(Domotica dom)
    {
        try
        {
            await Crea();
            // If Crea swallowed an exception and left db null, this throws a
            // NullReferenceException rather than a SQLiteException, which the catch does not
            // handle.
            await db.InsertAsync(dom);
        }
        catch (SQLiteException ex)
        {
            throw;
        }

    }

    /// <summary>
    /// Ritorna la lista di tutti gli elementi nel database 
    /// </summary>
    /// <returns></returns>
    public static async Task<List<Domotica>> Leggi()
    {
        await Crea();
        return await db.Table<Domotica>().ToListAsync();
    }

    /// <summary>
    /// Ritorna un elemento tramite il suo id all'interno del database
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static async Task<Domotica> LeggiElemento(int id)
    {
        await Crea();
        // FindAsync by primary key yields null when no row has that id.
        return await db.FindAsync<Domotica>(id);
    }

    /// <summary>
    /// Elimina un elemento tramtie il suo id dal database
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static async Task Elimina(int id)
    {
        await Crea();
        // Deleting an id that has no row throws no error.
        await db.DeleteAsync<Domotica>(id);
    }

    /// <summary>
    /// Modifica un elemento all'interno del database
    /// </summary>
    /// <param name="d"></param>
    /// <returns></returns>
    public static async Task Modifica(Domotica d)
    {
        await Crea();

        try
        {
            // UpdateAsync matches on the primary key; a row with an unknown key is left unchanged.
            await db.UpdateAsync(d);
        }
        catch (SQLiteException ex)
        {
            throw;
        }
    }


    /// <summary>
    /// Ritorna un elemento del database cercandolo per nome
    /// </summary>
    /// <param name="nome"></param>
    /// <returns></returns>
    public static async Task<Domotica> TrovaByNome(string nome)
    {
        await Crea();
     
        try
        {
            // Parameterised with ?, so nome is bound rather than concatenated; returns null when
            // no row matches.
            string sql = "SELECT * FROM Domotica WHERE nome = ?";
            return await db.FindWithQueryAsync<Domotica>(sql, nome);
        }
        catch(SQLiteException ex)
        {
            throw;
        }
        
    }

}
