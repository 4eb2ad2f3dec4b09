namespace GalviDex.Controls {
    /// <summary>
    /// A control that restores the choice the user made in it last time.
    /// </summary>
    public interface IAppUserSelectable {
        void RestoreAppUserSelection();
    }
}
