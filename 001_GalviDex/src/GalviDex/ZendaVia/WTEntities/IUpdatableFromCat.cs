using System.Data;

namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// An entity whose data can be taken from a catalogue row.
    /// </summary>
    public interface IUpdatableFromCat
    {
        void FillDataFromCatalog(DataRow dr);

        void ReplaceDataFromCatalog(DataRow dr);
    }
}
