// Stand-in for the maker's AbRegistration library (licence server): it always refuses, so no user is registered.
namespace AbRegistration
{
    public static class AbRegistrationFacade
    {
        /// <summary>
        /// E-mail of the registered user; null, since this stand-in knows no registered user.
        /// </summary>
        public static string GetUserEmail()
        {
            return null;
        }
    }
}
