/*
 * Holds the command-line switches as compile-time string constants, each command paired as a long
 * double-dash form and a short single-dash form that name the same action. Any code that reads
 * arguments compares them against these values, so both spellings must lead to the same handler.
 * Because they are const, their values are copied into every assembly that uses them at build
 * time, so editing one means rebuilding those assemblies too.
 */
namespace Welletec.Pilot.Server.Pipes
{
    public class PipeCommandNames
    {
        public const string START_SERVICE_COMMAND = "--start";
        public const string START_SERVICE_COMMAND_SHORT = "-1";
        public const string STOP_SERVICE_COMMAND = "--stop";
        public const string STOP_SERVICE_COMMAND_SHORT = "-0";
        public const string SERVICE_STATUS_COMMAND = "--status";
        public const string SERVICE_STATUS_COMMAND_SHORT = "-s";
        public const string ADMIN_COMMAND_SHORT = "-a";
        public const string ADMIN_COMMAND = "--admin";
        public const string READ_CONFIGURATION_COMMAND = "--readconfiguration";
        public const string READ_CONFIGURATION_COMMAND_SHORT = "-rc";
        public const string WRITE_CONFIGURATION_COMMAND = "--writeconfiguration";
        public const string WRITE_CONFIGURATION_COMMAND_SHORT = "-wc";
        public const string LIST_DATABASES_COMMAND = "--listdb";
        public const string LIST_DATABASES_COMMAND_SHORT = "-l";
        public const string VERSION_COMMAND = "--version";
        public const string VERSION_COMMAND_SHORT = "-v";
        public const string BACKUP_COMMAND = "--backup";
        public const string BACKUP_COMMAND_SHORT = "-b";
        public const string COMPRESS_COMMAND = "--compress";
        public const string COMPRESS_COMMAND_SHORT = "-c";
        /// <summary>
        /// Short forms are not prefix-free: -fam is the start of -fama, and -at is the start of
        /// -atpg. Arguments must be matched whole, or a --famigrateanalysis or --attachpg request
        /// would be taken for the shorter command.
        /// </summary>
        public const string MIGRATE_COMMAND = "--famigrate";
        public const string MIGRATE_COMMAND_SHORT = "-fam";
        public const string MIGRATE_ANALYSIS_COMMAND = "--famigrateanalysis";
        public const string MIGRATE_ANALYSIS_COMMAND_SHORT = "-fama";
        public const string CLEANUP_ARCHIVE_COMMAND = "--facleanup";
        public const string CLEANUP_ARCHIVE_COMMAND_SHORT = "-fac";
        public const string VERIFY_ARCHIVE_COMMAND = "--faverify";
        public const string VERIFY_ARCHIVE_COMMAND_SHORT = "-fav";
        public const string GET_FARCHIVE_INFO_COMMAND = "--fainfo";
        public const string GET_FARCHIVE_INFO_COMMAND_SHORT = "-fai";
        public const string ADD_FILEARCHIVE_COMMAND = "--faadd";
        public const string ADD_FILEARCHIVE_COMMAND_SHORT = "-faa";
        public const string ADD_FILEARCHIVE_S3_COMMAND = "--faadds3";
        public const string ADD_FILEARCHIVE_S3_COMMAND_SHORT = "-faas3";
        public const string DELETE_FILEARCHIVE_COMMAND = "--fadelete";
        public const string DELETE_FILEARCHIVE_COMMAND_SHORT = "-fad";
        public const string SET_FILEARCHIVE_WRITABLE_COMMAND = "--fawritable";
        public const string SET_FILEARCHIVE_WRITABLE_COMMAND_SHORT = "-faw";
        /// <summary>
        /// The short form -ac shares no letters with --add. Keep every value unique across the
        /// whole class, since a repeated string would make two commands indistinguishable to
        /// whatever matches the arguments.
        /// </summary>
        public const string ADD_DATABASE_CONFIG_COMMAND_SHORT = "-ac";
        public const string ADD_DATABASE_CONFIG_COMMAND = "--add";
        public const string ATTACH_DATABASE_COMMAND_SHORT = "-at";
        public const string ATTACH_DATABASE_COMMAND = "--attach";
        public const string DETACH_DATABASE_COMMAND_SHORT = "-de";
        public const string DETACH_DATABASE_COMMAND = "--detach";
        public const string ATTACH_PG_DATABASE_COMMAND_SHORT = "-atpg";
        public const string ATTACH_PG_DATABASE_COMMAND = "--attachpg";
    }
}
