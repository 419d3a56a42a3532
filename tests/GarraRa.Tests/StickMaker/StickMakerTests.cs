/*
 * Tests disk discovery, raw device access, image copying and volume control against a directory
 * tree laid out like /sys/block, /proc/mounts and /dev, built under a temporary root for each
 * test. The constructor writes that tree and publishes its root through GARRARA_WMI_ROOT, so
 * DiskLocator and DeviceFactory find the disks there. StreamCopier and Win32Device are handed
 * paths inside the same root. The copy tests run StreamCopier on its worker thread, poll Status
 * until it leaves NotInitialized and Copying, and then compare the bytes of a 4096-byte target
 * file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using GarraRa.StickMAker.Core;
using ICSharpCode.SharpZipLib.GZip;
using Xunit;

namespace GarraRa.Tests.StickMaker
{
    public class StickMakerTests : IDisposable
    {
        /// <summary>
        /// A GUID-named directory per instance; xUnit creates a new instance for each test, so no
        /// two tests share device or image files.
        /// </summary>
        readonly string m_root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public StickMakerTests()
        {
            // A machine with a fixed disk, a removable stick (mounted) and a read-only card.
            Disk("sda", 2048, removable: false, readOnly: false, partition: "sda1");
            Disk("sdb", 64, removable: true, readOnly: false, partition: "sdb1");
            Disk("sdc", 32, removable: true, readOnly: true, partition: null);
            // loop0 has zero sectors, so its device file is empty; the assertions read disks 0 to
            // 2 as sda, sdb and sdc, so they rely on the listing keeping this order.
            Disk("loop0", 0, removable: false, readOnly: false, partition: null);
            // Uses /proc/mounts syntax, where a space in a mount point is written as \040; the
            // test expects sdb's drive letter back as "/media/my stick", reached through its
            // partition sdb1.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(m_root, "proc")).FullName, "mounts"),
                "/dev/sda1 / ext4 rw 0 0\n/dev/sdb1 /media/my\\040stick vfat rw 0 0\nproc /proc proc rw 0 0\n");
            // Set only after the tree exists; the locator and factory calls in the tests find
            // their disks below this root.
            Environment.SetEnvironmentVariable("GARRARA_WMI_ROOT", m_root);
        }

        /// <summary>
        /// Writes one block device: size in 512-byte sectors, removable and ro flags as 1 or 0,
        /// vendor and model under device, an optional partition directory, and a zero-filled device
        /// file under dev of sectors × 512 bytes.
        /// </summary>
        void Disk(string name, int sectors, bool removable, bool readOnly, string partition)
        {
            var dir = Directory.CreateDirectory(Path.Combine(m_root, "sys", "block", name));
            // Size is counted in sectors: sdb's 64 sectors come back from the locator as 64 × 512
            // = 32768 bytes.
            File.WriteAllText(Path.Combine(dir.FullName, "size"), sectors + "\n");
            File.WriteAllText(Path.Combine(dir.FullName, "removable"), removable ? "1\n" : "0\n");
            File.WriteAllText(Path.Combine(dir.FullName, "ro"), readOnly ? "1\n" : "0\n");
            Directory.CreateDirectory(Path.Combine(dir.FullName, "device"));
            File.WriteAllText(Path.Combine(dir.FullName, "device", "vendor"), "Acme    \n");
            File.WriteAllText(Path.Combine(dir.FullName, "device", "model"), name.ToUpper() + "\n");
            if (partition != null)
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(dir.FullName, partition)).FullName, "partition"), "1\n");
            Directory.CreateDirectory(Path.Combine(m_root, "dev"));
            File.WriteAllBytes(Path.Combine(m_root, "dev", name), new byte[sectors * 512]);
        }

        public void Dispose()
        {
            // Clears the variable, then deletes the whole tree, device files and copy targets
            // included.
            Environment.SetEnvironmentVariable("GARRARA_WMI_ROOT", null);
            Directory.Delete(m_root, true);
        }

        // S1
        [Fact]
        public void DisksAreListedAndTheRemovableOnesPicked()
        {
            // Read by index: 1 is sdb, with mount point and device path from the mount table and
            // dev directory, 0 is the fixed sda, 2 the read-only sdc.
            var disks = new DiskLocator().GetDiskList();
            Assert.Equal("/media/my stick", disks[1].DriveLetter);
            Assert.Equal(Path.Combine(m_root, "dev", "sdb"), disks[1].PhysicalDriveName);
            Assert.Equal(64UL * 512, disks[1].Size);
            Assert.False(disks[0].Removable);
            Assert.False(disks[2].Writable);

            // Only sdb is returned; sdc, though removable, is left out (it is read-only and
            // unmounted), and Single fails on more than one disk.
            var removable = DeviceFactory.RemovableDisks();
            Assert.Equal(disks[1].PhysicalDriveName, removable.Single().PhysicalDriveName);
        }

        // S2
        [Fact]
        public void ADiskOpensForRawWriting()
        {
            var stick = DeviceFactory.RemovableDisks().Single();
            using (var stream = DeviceFactory.WriteableDevice(stick))
            {
                Assert.True(stream.CanWrite);
                // Seeks past the first 512-byte sector; the bytes are read back only after the
                // using block has closed the stream.
                stream.Position = 512;
                stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
            }
            var data = File.ReadAllBytes(stick.PhysicalDriveName);
            Assert.Equal(new byte[] { 1, 2, 3 }, data.Skip(512).Take(3));
            // A null disk and a path with no device file both give null, not a stream or an
            // exception.
            Assert.Null(DeviceFactory.WriteableDevice(null));
            Assert.Null(DeviceFactory.WriteableDevice(new DiskInfo { PhysicalDriveName = Path.Combine(m_root, "dev", "missing") }));
        }

        /// <summary>
        /// Runs one copy in the order SelectSource, SelectTarget, Ready, Start, asserting each,
        /// optionally calls Stop right after Start, then waits up to 500 × 20 ms = 10 s. The copier
        /// is returned even if the wait runs out, so callers check Status and dispose it.
        /// </summary>
        static StreamCopier Copy(string source, DiskInfo target, bool stop = false)
        {
            var copier = new StreamCopier();
            Assert.True(copier.SelectSource(source));
            Assert.True(copier.SelectTarget(target));
            Assert.True(copier.Ready);
            Assert.True(copier.Start());
            if (stop)
                copier.Stop();
            for (int i = 0; i < 500 && (copier.Status == StreamCopierStatus.NotInitialized || copier.Status == StreamCopierStatus.Copying); i++)
                Thread.Sleep(20);
            return copier;
        }

        /// <summary>
        /// Each call rewrites the same target.img with 4096 bytes of fill, so bytes the copy did
        /// not reach keep that value.
        /// </summary>
        DiskInfo ImageTarget(byte fill)
        {
            var path = Path.Combine(m_root, "target.img");
            File.WriteAllBytes(path, Enumerable.Repeat(fill, 4096).ToArray());
            return new DiskInfo { PhysicalDriveName = path, DriveLetter = "E:", Size = 4096 };
        }

        // S3: .img, .imgz and :erase are written byte by byte, with progress and a final status
        [Fact]
        public void ImagesAndErasesAreWrittenOnAWorkerThread()
        {
            // Index times 7, cut to a byte, gives a varying pattern: i = 37 gives 259, stored as
            // 3.
            var image = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
            var img = Path.Combine(m_root, "disk.img");
            File.WriteAllBytes(img, image);
            var imgz = Path.Combine(m_root, "disk.imgz");
            using (var gz = new GZipOutputStream(File.Create(imgz)))
                gz.Write(image, 0, image.Length);

            foreach (var source in new[] { img, imgz })
            {
                var target = ImageTarget(0xFF);
                using (var copier = Copy(source, target))
                {
                    Assert.Equal(StreamCopierStatus.CompletedSuccessfull, copier.Status);
                    // For the compressed file too, SourceLength and BytesProcessed count the 3000
                    // uncompressed bytes.
                    Assert.Equal(3000, copier.SourceLength);
                    Assert.Equal(3000, copier.BytesProcessed);
                    Assert.Equal(100f, copier.Progress);
                }
                var written = File.ReadAllBytes(target.PhysicalDriveName);
                Assert.Equal(image, written.Take(3000));
                // The bytes past 3000 keep 0xFF, so the copy writes nothing beyond the source
                // length.
                Assert.All(written.Skip(3000), b => Assert.Equal(0xFF, b));
            }

            // ":erase" needs no source file; on the 0xAA target it zeroes the first 1024 bytes
            // while byte 1024 keeps 0xAA.
            var erased = ImageTarget(0xAA);
            using (var copier = Copy(":erase", erased))
                Assert.Equal(StreamCopierStatus.CompletedSuccessfull, copier.Status);
            var bytes = File.ReadAllBytes(erased.PhysicalDriveName);
            Assert.All(bytes.Take(1024), b => Assert.Equal(0, b));
            Assert.Equal(0xAA, bytes[1024]);
        }

        // S3: stopping, a bad source and a missing target
        [Fact]
        public void StopAndFailuresEndWithTheirStatus()
        {
            var big = Path.Combine(m_root, "big.img");  // long enough that Stop comes before the end
            // 16 << 20 = 16,777,216 bytes of zeros, sized with SetLength rather than written.
            using (var file = File.Create(big))
                file.SetLength(16 << 20);
            var small = Path.Combine(m_root, "small.img");
            File.WriteAllBytes(small, new byte[10]);
            using (var copier = Copy(big, ImageTarget(0), stop: true))
            {
                Assert.Equal(StreamCopierStatus.Canceled, copier.Status);
                Assert.True(copier.SelectSource(small));  // a new copy after a stop runs to its end
                Assert.True(copier.Start());
                // Polls up to 10 s again; this run reuses the target selected before the stop.
                for (int i = 0; i < 500 && copier.Status != StreamCopierStatus.CompletedSuccessfull; i++)
                    Thread.Sleep(20);
                Assert.Equal(StreamCopierStatus.CompletedSuccessfull, copier.Status);
            }

            // A .bin source passes SelectSource and Start, as the helper asserts, and the copy
            // then ends SourceFailed.
            var bin = Path.Combine(m_root, "disk.bin");
            File.WriteAllBytes(bin, new byte[10]);
            using (var copier = Copy(bin, ImageTarget(0)))
                Assert.Equal(StreamCopierStatus.SourceFailed, copier.Status);

            var bad = Path.Combine(m_root, "bad.imgz");  // no gzip data
            File.WriteAllText(bad, "not compressed");
            using (var copier = Copy(bad, ImageTarget(0)))
            {
                Assert.Equal(StreamCopierStatus.CompletedWithError, copier.Status);
                // The gzip error surfaces during the copy: status CompletedWithError, message
                // starting with the exception type name and a colon.
                Assert.StartsWith("SharpZipBaseException:", copier.LastErrorMessage);
            }

            // Neither file exists, so both selections are refused, Start returns false, and the
            // status is TargetFailed.
            using (var copier = new StreamCopier())
            {
                Assert.False(copier.SelectSource(Path.Combine(m_root, "none.img")));
                Assert.False(copier.SelectTarget(new DiskInfo { PhysicalDriveName = Path.Combine(m_root, "none"), DriveLetter = "F:" }));
                Assert.False(copier.Start());
                Assert.Equal(StreamCopierStatus.TargetFailed, copier.Status);
            }
        }

        // S4: lock, dismount, media removal and eject, on the kernel32 stand-in
        [Fact]
        public void DevicesAreLockedDismountedAndEjected()
        {
            using (var device = new Win32Device(ImageTarget(0).PhysicalDriveName, FileAccess.ReadWrite))
            {
                // On an opened image file, lock, dismount and the two combined calls all report
                // success.
                Assert.True(device.LockVolume());
                Assert.True(device.DismountVolume());
                Assert.True(device.SaveEjectVolume());
                Assert.True(device.SaveDismountVolume());
                Assert.True(device.AllowMediaRemoval(false));  // sends 1: removal is prevented
                // While removal is prevented the eject fails; after AllowMediaRemoval(true) the
                // same call succeeds.
                Assert.False(device.EjectDrive());
                Assert.True(device.AllowMediaRemoval(true));
                Assert.True(device.EjectDrive());
            }
            // An unopenable path gives IsOpen false, and volume calls return false instead of
            // throwing.
            using (var missing = new Win32Device(Path.Combine(m_root, "none"), FileAccess.ReadWrite))
            {
                Assert.False(missing.IsOpen);
                Assert.False(missing.LockVolume());
                Assert.False(missing.SaveDismountVolume());
            }
            using (var unnamed = new Win32Device(null, FileAccess.Read))
                Assert.False(unnamed.IsOpen);
        }
    }
}
