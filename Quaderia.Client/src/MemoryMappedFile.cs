using System;
using System.IO.MemoryMappedFiles;

namespace Quaderia.ClientGUI
{
    /// <summary>
    /// A small named shared memory block (over System.IO.MemoryMappedFiles) in which the first copy
    /// of the program keeps its main window handle, so that a later launch can bring that window
    /// forward.
    /// </summary>
    public class MemoryMappedFile
    {
        public enum FileAccess { ReadOnly, ReadWrite }

        private System.IO.MemoryMappedFiles.MemoryMappedFile m_map;
        private MemoryMappedViewAccessor m_view;

        private MemoryMappedFile(System.IO.MemoryMappedFiles.MemoryMappedFile map, MemoryMappedViewAccessor view)
        {
            m_map = map;
            m_view = view;
        }

        public static MemoryMappedFile CreateMMF(string name, FileAccess access, int size)
        {
            MemoryMappedFileAccess mapAccess = (access == FileAccess.ReadWrite) ? MemoryMappedFileAccess.ReadWrite : MemoryMappedFileAccess.Read;
            System.IO.MemoryMappedFiles.MemoryMappedFile map = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateOrOpen(name, size, mapAccess);
            return new MemoryMappedFile(map, map.CreateViewAccessor(0, size, mapAccess));
        }

        /// <summary>
        /// Reads the window handle another process wrote into the block of that name; throws when
        /// there is no such block.
        /// </summary>
        public static IntPtr ReadHandle(string name)
        {
            using (System.IO.MemoryMappedFiles.MemoryMappedFile map = System.IO.MemoryMappedFiles.MemoryMappedFile.OpenExisting(name, MemoryMappedFileRights.Read))
            using (MemoryMappedViewAccessor view = map.CreateViewAccessor(0, 8, MemoryMappedFileAccess.Read))
            {
                return new IntPtr(view.ReadInt64(0));
            }
        }

        public void WriteHandle(IntPtr handle)
        {
            m_view.Write(0, handle.ToInt64());
            m_view.Flush();
        }
    }
}
