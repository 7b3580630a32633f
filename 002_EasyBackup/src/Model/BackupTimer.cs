/*
 * A System.Timers.Timer that also carries the BackupID of the job it was created for, readable
 * from the sender.
 */
namespace EasyBackup.Model
{
    using System.Timers;

    public class BackupTimer : System.Timers.Timer
    {
        public string BackupID { get; }

        public BackupTimer(string backupID)
        {
            this.BackupID = backupID;
        }
    }
}
