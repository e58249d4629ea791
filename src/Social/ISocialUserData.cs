/*
 * Declares the profile fields of a social user, mostly read-write strings plus an installed flag.
 */
namespace Social
{
    public interface ISocialUserData
    {
        string id
        {
            get;
            set;
        }

        string name
        {
            get;
            set;
        }

        /// <summary>
        /// first_name and last_name are write-only while firstname and lastname are read-only, so
        /// each implementation decides how a written name is read back.
        /// </summary>
        string first_name
        {
            set;
        }

        string firstname
        {
            get;
        }

        string last_name
        {
            set;
        }

        string lastname
        {
            get;
        }

        string locale
        {
            get;
            set;
        }

        string gender
        {
            get;
            set;
        }

        string birthday
        {
            get;
            set;
        }

        string imageUrl
        {
            get;
            set;
        }

        string bigImageUrl
        {
            get;
            set;
        }

        bool installed
        {
            get;
            set;
        }
    }
}
