using System;

namespace AbRsyncAPI
{
    /// <summary>
    /// Event arguments for the <see cref="RsyncAPI"/> class.
    /// </summary>
    public class RsyncEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of RsyncEventArgs class.
        /// </summary>
        /// <param name="message">Rsync message data.</param>
        public RsyncEventArgs(string message)
        {
            // Holds any rsync message: a copied path, error text or a status line.
            RSyncMessage = message;
        }

        public string RSyncMessage { get; }
    }
}
