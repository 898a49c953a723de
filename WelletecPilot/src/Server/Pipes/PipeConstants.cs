/*
 * Defines the channel name, plus the keys and fixed values that both sides of the admin exchange
 * must spell identically. A mismatch in any string means the receiving side will not find the
 * value it looks for.
 */
namespace Welletec.Pilot.Server.Pipes
{
    public class PipeConstants
    {
        public const string APP_NAME = "Pilot-Server";
        /// <summary>
        /// Both the connecting and the listening end must use this exact name, or the connection is
        /// never made.
        /// </summary>
        public const string PIPE_NAME = "pilot_server_admin";
        public const string DB_NAME_PARAM = "databaseName";
        public const string DB_PATH_PARAM = "databasePath";
        public const string DEST_FOLDER_PARAM = "destination";
        public const string SOURCE_FILE_ARCHIVE_PARAM = "sourcefilearchive";
        public const string DEST_FILE_ARCHIVE_PARAM = "destfilearchive";
        public const string URL_FILE_ARCHIVE_S3_PARAM = "urlfilearchive";
        public const string ACCESS_KEY_FILE_ARCHIVE_S3_PARAM = "accesskeyfilearchive";
        /// <summary>
        /// The key sent for the S3 secret is privatekeyfilearchive. The string, not the constant
        /// name, is what travels.
        /// </summary>
        public const string SECRET_KEY_FILE_ARCHIVE_S3_PARAM = "privatekeyfilearchive";
        public const string BUCKET_FILE_ARCHIVE_S3_PARAM = "bucketfilearchive";
        public const string DOCUMENT_VERSION_PARAM = "documentversion";
        public const string FILE_MASK_PARAM = "filemask";
        public const string DATE_FROM_PARAM = "datefrom";
        public const string DATE_TO_PARAM = "dateto";
        /// <summary>
        /// Key casing is mixed: camelCase here and in databaseName and pgDatabaseConnectionString,
        /// all-lowercase elsewhere. A case-sensitive lookup needs the exact spelling shown.
        /// </summary>
        public const string PARENT_OBJECT_ID_PARAM = "parentId";
        public const string FA_NAME_PARAM = "filearchivename";
        public const string FA_PATH_PREFIX = "filearchivepath";
        public const string ADMIN_LOGIN_PARAM = "adminlogin";
        public const string CONFIGURATION_FILE_PARAM = "configfile";
        public const string ADMIN_PASSWORD_PARAM = "adminpassword";
        public const string PG_DB_CONNECTION_STRING_PARAM = "pgDatabaseConnectionString";

        public const string ALL_DOCUMENT_VERSIONS = "all";
        public const string ACTUAL_DOCUMENT_VERSIONS = "actual";
        public const string NONACTUAL_DOCUMENT_VERSIONS = "nonactual";

        public const string DB_INDEX_PATH = "indexPath";
        public const string RESET_DATABASE_ID = "resetDatabaseId";

    }
}
