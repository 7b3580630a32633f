// Stand-in for the ZetaLongPaths library (not served by the registry here): the native flag enums the code uses.
using System;

namespace ZetaLongPaths.Native
{
    [Flags]
    public enum FileAccess : uint
    {
        GENERIC_ALL = 0x10000000,
        GENERIC_READ = 0x80000000
    }

    [Flags]
    public enum FileShare : uint
    {
        None = 0
    }

    public enum CreationDisposition : uint
    {
        CreateAlways = 2,
        OpenExisting = 3
    }
}
