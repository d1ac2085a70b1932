/*
 * Opens a new message in the local mail client through Simple MAPI. OpenLocalEmailClient builds
 * the message with at most one recipient and one descriptor per attachment path. ToArray copies
 * those arrays into unmanaged blocks, and MAPISendMail is then called with the logon and dialog
 * flags. Every block registers a cleanup that runs in finally, whether the call returns or throws.
 * LastError is null on success or user cancel, and the return value is whether it is null.
 */
using System.Runtime.InteropServices;
using JALDATIX.Standard.Services;

namespace CALLAREL.Standard.Services
{
    /// <summary>
    /// Hands a message to the local mail client through Simple MAPI (MAPI32.DLL), which opens it
    /// for the user to edit and send.
    /// </summary>
    public class EmailService : IEmailService
    {
        /// <summary>
        /// Simple MAPI flags: MAPI_LOGON_UI lets the client show its logon if needed, and
        /// MAPI_DIALOG shows the message to the user instead of sending it directly.
        /// </summary>
        private const int MAPI_LOGON_UI = 0x1;
        private const int MAPI_DIALOG = 0x8;
        private const int MAPI_TO = 1;

        public string LastError { get; private set; }

        public bool OpenLocalEmailClient(string to, string subject = null, string body = null, List<string> attachements = null)
        {
            // A null list gives no attachments. Position -1 leaves the attachment's place in the
            // body text to the client, and the shown name is the file name alone, so a path ending
            // in report.pdf is shown as report.pdf.
            var files = (attachements ?? new List<string>()).Select(path => new MapiFileDesc { position = -1, path = path, name = Path.GetFileName(path) }).ToArray();
            // A null or blank address gives an empty recipient array, so the To line starts empty.
            // Otherwise there is one To recipient whose address carries the SMTP: type prefix.
            var recipients = string.IsNullOrWhiteSpace(to) ? new MapiRecipDesc[0] : new[] { new MapiRecipDesc { recipClass = MAPI_TO, name = to, address = "SMTP:" + to } };
            var message = new MapiMessage { subject = subject, noteText = body };
            var cleanups = new List<Action>();
            try
            {
                message.recips = ToArray(recipients, cleanups);
                message.recipCount = recipients.Length;
                message.files = ToArray(files, cleanups);
                message.fileCount = files.Length;
                // No session and no parent window are passed. The MapiMessage instance is
                // marshaled as a pointer to its fields, so their order must match the native
                // structure.
                int error = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
                // 1 is MAPI_USER_ABORT: the user closed the message, which is no failure.
                LastError = error == 0 || error == 1 ? null : $"The local e-mail client refused the message (MAPI error {error}).";
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                LastError = "No local e-mail client is installed (" + e.Message + ").";
            }
            finally
            {
                // Runs even when MAPISendMail or a marshal step throws, so every block already
                // allocated and its string copies are freed.
                cleanups.ForEach(cleanup => cleanup());
            }
            return LastError == null;
        }

        /// <summary>
        /// Copies the structures into one unmanaged block that the message points at; the cleanup
        /// frees it with the strings it holds.
        /// </summary>
        private static IntPtr ToArray<T>(T[] items, List<Action> cleanups)
        {
            if (items.Length == 0)
            {
                return IntPtr.Zero;
            }
            int size = Marshal.SizeOf(typeof(T));
            IntPtr block = Marshal.AllocHGlobal(size * items.Length);
            for (int i = 0; i < items.Length; i++)
            {
                // fDeleteOld is false because the fresh block holds nothing to free.
                // StructureToPtr allocates unmanaged copies of the string fields, and
                // DestroyStructure in the cleanup releases them.
                Marshal.StructureToPtr(items[i], block + i * size, false);
            }
            cleanups.Add(() =>
            {
                for (int i = 0; i < items.Length; i++)
                {
                    Marshal.DestroyStructure(block + i * size, typeof(T));
                }
                Marshal.FreeHGlobal(block);
            });
            return block;
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// It is a class, not a struct, so passing it by value to MAPISendMail marshals a pointer
        /// to the message.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }
    }
}
