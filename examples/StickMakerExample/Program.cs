// Lists the removable disks; given a source (.img, .imgz or :erase) and a target (a disk's device
// path or an image file), writes the source onto the target and prints the progress.
using System;
using System.Threading;
using GarraRa.StickMAker.Core;

namespace StickMakerExample
{
    static class Program
    {
        static int Main(string[] args)
        {
            // The removable disks are listed on every run, even when no arguments are given.
            var disks = DeviceFactory.RemovableDisks();
            Console.WriteLine("Removable disks: " + disks.Count);
            foreach (var disk in disks)
                Console.WriteLine("  {0}  {1}  {2} bytes", disk.PhysicalDriveName, disk, disk.Size);
            if (args.Length != 2)
            {
                Console.WriteLine("To write: StickMakerExample.exe <source.img|source.imgz|:erase> <target device or image file>");
                return 0;
            }

            // A target that matches a listed disk's PhysicalDriveName uses that disk's DiskInfo;
            // anything else, such as an image file path, gets a new DiskInfo whose name and
            // caption are the argument itself.
            var target = disks.Find(d => d.PhysicalDriveName == args[1]) ?? new DiskInfo { PhysicalDriveName = args[1], Caption = args[1] };
            using (var copier = new StreamCopier())
            {
                // The three steps run in order and stop at the first that fails; Status and
                // LastErrorMessage then show where it stopped.
                if (!copier.SelectSource(args[0]) || !copier.SelectTarget(target) || !copier.Start())
                {
                    Console.WriteLine("Cannot start: " + copier.Status + " " + copier.LastErrorMessage);
                    return 1;
                }
                // Polls twice a second while the copy has not begun or is running; any other
                // status ends the loop, and the line after prints that final status.
                while (copier.Status == StreamCopierStatus.NotInitialized || copier.Status == StreamCopierStatus.Copying)
                {
                    Console.WriteLine("{0} {1:0}% ({2} of {3} bytes)", copier.Status, copier.Progress, copier.BytesProcessed, copier.SourceLength);
                    Thread.Sleep(500);
                }
                Console.WriteLine("{0} {1:0}% ({2} of {3} bytes) {4}", copier.Status, copier.Progress, copier.BytesProcessed, copier.SourceLength, copier.LastErrorMessage);
                // Exit code 0 only for CompletedSuccessfull; any other final status gives 1.
                return copier.Status == StreamCopierStatus.CompletedSuccessfull ? 0 : 1;
            }
        }
    }
}
