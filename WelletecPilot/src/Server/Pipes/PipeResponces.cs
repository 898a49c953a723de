/*
 * Collects the operator-facing messages as constant strings, some plain and some composite format
 * strings with numbered placeholders that a caller fills through string.Format before returning
 * the text. The placeholder count fixes how many arguments each message needs. A message with {0}
 * and {1} needs two, and passing fewer makes string.Format throw a FormatException.
 */
using System.Linq;

namespace Welletec.Pilot.Server.Pipes
{
    public class PipeResponces
    {
        /// <summary>
        /// This text is identical to CONFIG_FILE_NOT_FOUND_ERROR, so the output alone cannot show
        /// which of the two was used.
        /// </summary>
        public const string CONFIGURATION_NOT_FOUND_ERROR = "Configuration file is not specified";
        /// <summary>
        /// Despite the neighbouring names, this message reports a given name that is absent, while
        /// DATABASE_NOT_FOUND_ERROR reports that no name was given at all. For example, formatting
        /// this message with main yields Database [main] not found.
        /// </summary>
        public const string DATABASE_NAME_NOT_FOUND_ERROR = "Database [{0}] not found";
        public const string DATABASE_NOT_FOUND_ERROR = "Database name is not specified";
        public const string LOGIN_NOT_FOUND_ERROR = "Login is not specified";
        public const string PASSWORD_NOT_FOUND_ERROR = "Password is not specified";
        public const string CONFIG_FILE_NOT_FOUND_ERROR = "Configuration file is not specified";
        public const string DATABASE_PATH_NOT_FOUND_ERROR = "Database path is not specified";
        public const string DATABASE_CONNECTION_STRING_NOT_FOUND_ERROR = "Database connection string is not specified";
        public const string DEST_FOLDER_NOT_FOUND_ERROR = "Destination folder is not specified";
        public const string SOURCE_FA_NOT_FOUND_ERROR = "Source file archive is not specified";
        public const string DEST_FA_NOT_FOUND_ERROR = "Destination file archive is not specified";
        public const string URL_FA_NOT_FOUND_ERROR = "Url for s3 is not specified";
        public const string ACCESS_KEY_FA_NOT_FOUND_ERROR = "Access key id is not specified";
        public const string SECRET_KEY_FA_NOT_FOUND_ERROR = "Secret access key is not specified";
        public const string BUCKET_NAME_FA_NOT_FOUND_ERROR = "Bucket name is not specified";
        public const string DOCVERSION_NOT_FOUND_ERROR = "Document version is not specified";
        public const string FA_NAME_NOT_FOUND = "File archive name is not specified";
        public const string FA_NOT_FOUND = "File archive with such name is not found in the database";
        public const string FAS_NOT_FOUND = "At least one file archive path must be provided";
        public const string DATABASE_INDEX_PATH_NOT_FOUND_ERROR = "Database index path is not specified";


        public const string FA_CANT_DELETE = "File archive [{0}] can not be deleted from the database (it might be writable or not empty)";
        public const string FA_ADD_OK = "File archive is added with the id: {0}";
        public const string FA_DELETE_OK = "File archive [{0}] ({1}) is deleted from the database.";
        public const string FA_CANT_WRITABLE = "File archive {0} can not be set writable";
        public const string FA_SET_WRITABLE_OK = "File archive [{0}] has been set writable";
        /// <summary>
        /// Has five ordered slots: two leading values, then name, writable flag and folder.
        /// Arguments fill {0} to {4} by position, so their order at the call site decides which
        /// label each value appears under.
        /// </summary>
        public const string FA_INFO_FORMAT = "{0} {1}, Name: [{2}], Writable: {3}, folder: {4}";
        public const string FA_FOLDER_DUPLICATE_ERROR = "File Archive with such name or folder is already present in the database";
        public const string FA_MARKER_OR_FOLDER_MISSED = "Path to file archive folder or marker file is missed";

        public const string ATTACH_PG_DATABASE_PARAMS_MISSED = "Missed pg database attach params";
        public const string ATTACH_SUCCESS = "Database attachment completed successfully";
        public const string DETACH_SUCCESS = "Database detachment completed successfully";

        public const string SUCCESS = "Success";

    }
}
