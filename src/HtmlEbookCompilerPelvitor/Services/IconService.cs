/*
 * Copies the images of a Windows .ico file into an executable's resources through the Win32
 * resource-update calls, so the executable shows that icon. IconFile parses the icon file's
 * directory and image data. ApplyIcon writes each image as an RT_ICON resource numbered from 1,
 * then writes one RT_GROUP_ICON resource built by BuildGroupIcon, whose entries point at those
 * numbers. A missing icon file, a non-Windows platform or a failed BeginUpdateResource makes
 * ApplyIcon return without changes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class IconService
    {
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr BeginUpdateResource(string pFileName, bool bDeleteExistingResources);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool UpdateResource(IntPtr hUpdate, IntPtr lpType, IntPtr lpName, short wLanguage, byte[] lpData, int cbData);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool EndUpdateResource(IntPtr hUpdate, bool fDiscard);

        /// <summary>
        /// Win32 resource type numbers for a single icon image and for the group directory that
        /// lists the images.
        /// </summary>
        private const int RtIcon = 3;
        private const int RtGroupIcon = 14;

        public void ApplyIcon(string executablePath, string iconPath)
        {
            if (string.IsNullOrWhiteSpace(iconPath) || !File.Exists(iconPath))
            {
                return;
            }
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return;
            }

            var icon = new IconFile(iconPath);
            // Passing false keeps the executable's existing resources, so only the icon entries
            // are added or replaced.
            var handle = BeginUpdateResource(executablePath, false);
            if (handle == IntPtr.Zero)
            {
                return;
            }

            try
            {
                for (var i = 0; i < icon.ImageCount; i++)
                {
                    var image = icon.Images[i];
                    // Image i is stored under ID i + 1, the same number BuildGroupIcon writes into
                    // entry i, which is how the group finds its images; language 0 is the neutral
                    // language.
                    UpdateResource(handle, new IntPtr(RtIcon), new IntPtr(i + 1), 0, image, image.Length);
                }
                var groupData = icon.BuildGroupIcon();
                UpdateResource(handle, new IntPtr(RtGroupIcon), new IntPtr(1), 0, groupData, groupData.Length);
            }
            finally
            {
                // Runs in finally so the update handle is always closed; fDiscard false commits
                // the queued updates to the file.
                EndUpdateResource(handle, false);
            }
        }

        private sealed class IconFile
        {
            private readonly Icon[] _icons;
            private readonly byte[][] _images;

            /// <summary>
            /// Reads the .ico layout: a 6-byte header holding a reserved word, a type and the image
            /// count, then one 16-byte directory entry per image, then each image's bytes at the
            /// offset and length its entry gives.
            /// </summary>
            public IconFile(string path)
            {
                using (var stream = File.OpenRead(path))
                using (var reader = new BinaryReader(stream))
                {
                    // The reserved and type words are read only to move past them; just the count
                    // is used.
                    reader.ReadUInt16();
                    reader.ReadUInt16();
                    var count = reader.ReadUInt16();
                    _icons = new Icon[count];
                    _images = new byte[count][];

                    for (var i = 0; i < count; i++)
                    {
                        _icons[i] = new Icon
                        {
                            Width = reader.ReadByte(),
                            Height = reader.ReadByte(),
                            ColorCount = reader.ReadByte(),
                            Reserved = reader.ReadByte(),
                            Planes = reader.ReadUInt16(),
                            BitCount = reader.ReadUInt16(),
                            BytesInRes = reader.ReadUInt32(),
                            ImageOffset = reader.ReadUInt32()
                        };
                    }

                    for (var i = 0; i < count; i++)
                    {
                        // Each image is read by seeking to its recorded offset, so the order of
                        // image data in the file need not match the directory order.
                        stream.Position = _icons[i].ImageOffset;
                        _images[i] = reader.ReadBytes((int)_icons[i].BytesInRes);
                    }
                }
            }

            public int ImageCount { get { return _images.Length; } }

            public byte[][] Images { get { return _images; } }

            /// <summary>
            /// Builds the group-icon directory: the same 6-byte header with type 1, then one
            /// 14-byte entry per image. Each entry copies the icon-file entry but puts a 2-byte
            /// resource ID where the 4-byte file offset was. For three images that gives 6 + 3 × 14
            /// = 48 bytes.
            /// </summary>
            public byte[] BuildGroupIcon()
            {
                using (var memory = new MemoryStream())
                using (var writer = new BinaryWriter(memory))
                {
                    writer.Write((ushort)0);
                    writer.Write((ushort)1);
                    writer.Write((ushort)_icons.Length);
                    for (var i = 0; i < _icons.Length; i++)
                    {
                        var icon = _icons[i];
                        writer.Write(icon.Width);
                        writer.Write(icon.Height);
                        writer.Write(icon.ColorCount);
                        writer.Write(icon.Reserved);
                        writer.Write(icon.Planes);
                        writer.Write(icon.BitCount);
                        writer.Write(icon.BytesInRes);
                        writer.Write((ushort)(i + 1));
                    }
                    return memory.ToArray();
                }
            }

            /// <summary>
            /// Mirrors one 16-byte directory entry of an .ico file, field for field in file order.
            /// </summary>
            private struct Icon
            {
                public byte Width;
                public byte Height;
                public byte ColorCount;
                public byte Reserved;
                public ushort Planes;
                public ushort BitCount;
                public uint BytesInRes;
                public uint ImageOffset;
            }
        }
    }
}
