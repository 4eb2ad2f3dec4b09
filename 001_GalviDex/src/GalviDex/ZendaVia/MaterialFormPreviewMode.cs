namespace GalviDex.ZendaVia
{
    public enum MaterialFormPreviewMode
    {
        /// <summary>
        /// The user only chooses a material.
        /// </summary>
        SelectOnly
    }
}
