namespace EasyBackup.Model
{
    using EasyBackup.Model.Enums;
    using EasyBackup.ViewModel.Commands;

    public class WaitForUSBViewSettings
    {
        /// <summary>
        /// Gets or sets the return view.
        /// </summary>
        /// <value>
        /// The return view.
        /// </value>
        public EBViewKind ReturnToView { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this backup or a restore action.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this backup; otherwise, <c>false</c> if this a restore action.
        /// </value>
        public bool IsBackup { get; set; }

        public BackupCommand? NewBackup { get; set; }
    }
}
