namespace GalviDex.Base
{
    /// <summary>
    /// The choices a user made in the forms, shared by all of them.
    /// </summary>
    public class AppUserSelections
    {
        private static AppUserSelections instance;

        public static AppUserSelections GetInstance()
        {
            if (instance == null)
                instance = new AppUserSelections();
            return instance;
        }
    }
}
