/*
 * Tracks the progress and speed of file transfers and keeps a static registry of the ones in
 * progress. Each instance adds itself to the shared list and raises BeginTransfer when
 * constructed. Callers then feed it byte counts through Transfer, and on its first Dispose it
 * leaves the list and raises FinishTransfer. Property values sit behind one static lock shared by
 * all instances, and ActiveStatuses hands out array snapshots so the list can be enumerated while
 * other threads register or finish.
 */
namespace ELMEVEX.IO
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Threading;
   using System.IO;
   
   public class FileTransferStatus : IDisposable
   {
      private bool m_disposed = false;

      private String _source;
      private String _destination;
      private long _lastRecived;
      private DateTime _lastRecivedDate;
      private long _recived;
      private long _perSecond;
      private FileTransferMode _mode;
      /// <summary>
      /// Holds up to five recent speed samples in bytes per second; PerSecond is their average.
      /// </summary>
      private readonly Queue<double> m_perSecond = new Queue<double>();      
      
      private static readonly List<FileTransferStatus> m_items =
         new List<FileTransferStatus>();

      private static readonly Object m_listLocker =
         new Object();

      /// <summary>
      /// One lock for every instance; Transfer takes it and then calls property setters that take
      /// it again, which works because Monitor locks are reentrant.
      /// </summary>
      private static readonly Object m_propertyLocker =
        new Object();

      public static event EventHandler BeginTransfer;
      public static event EventHandler FinishTransfer;

      public static IEnumerable<FileTransferStatus> ActiveStatuses
      {
         get
         {
            lock (m_listLocker)
            {
               return m_items.ToArray();
            }
         }
      }

      public FileTransferMode Mode
      {
         get
         {
            lock (m_propertyLocker)
            {
               return _mode;
            }
         }
         private set
         {
            lock (m_propertyLocker)
            {
               _mode = value;
            }
         }
      }

      public String Source
      {
         get
         {
            lock (m_propertyLocker)
            {
               return _source;
            }
         }
         set
         {
            lock (m_propertyLocker)
            {
               _source = value;
            }
         }
      }

      public String Destination 
      {
         get
         {
            lock (m_propertyLocker)
            {
               return _destination;
            }
         }
         set
         {
            lock (m_propertyLocker)
            {
               _destination = value;
            }
         }
      }

      public string FileName
      {
         get
         {                  
            // When the source is a .tmp file the destination's name is preferred; Path.GetFileName
            // returns null only for a null path, so ?? falls back to the other side only when one
            // path is missing.
            return (Source != null && Source.EndsWith(".tmp")) ? 
               Path.GetFileName(Destination) ?? Path.GetFileName(Source) :
               Path.GetFileName(Source) ?? Path.GetFileName(Destination);
         }
      }

      public long Size 
      {
         get;
         private set;
      }

      public long LastRecived
      {
         get
         {
            lock (m_propertyLocker)
            {
               return _lastRecived;
            }
         }
         set
         {
            lock (m_propertyLocker)
            {
               _lastRecived = value;
            }
         }
      }
      
      public DateTime LastRecivedDate
      {
         get
         {
            lock (m_propertyLocker)
            {
               return _lastRecivedDate;
            }
         }
         set
         {
            lock (m_propertyLocker)
            {
               _lastRecivedDate = value;
            }
         }
      }

      public long Recived 
      {
         get 
         {
            lock (m_propertyLocker)
            {
               return _recived;
            }
         }
         set 
         {
            lock (m_propertyLocker)
            {
               _recived = value;
            }
         }
      }

      public long PerSecond
      {
         get
         {
            lock (m_propertyLocker)
            {
               return _perSecond;
            }
         }
         set
         {
            lock (m_propertyLocker)
            {
               _perSecond = value;
            }
         }
      }

      public string SizeInfo
      {
         get
         {
            // -1 marks an unknown total, so only the received amount is shown, e.g. "512 KB"
            // instead of "512 KB / 2 MB".
            if (Size != -1)
            {
               return string.Format("{0} / {1}", GetSize(Recived), GetSize(Size));
            }
            return string.Format("{0}", GetSize(Recived));
         }
      }

      public string TransferInfo
      {
         get
         {
            return string.Format("{0}/s", GetSize(PerSecond));
         }
      }

      public Thread Thread
      {
         get;
         private set;
      }

      public bool AllowCancel
      {
         get;
         set;}

      public FileTransferStatus(String source, String destination, long size, FileTransferMode mode)
      {
         Thread = Thread.CurrentThread;
         Mode = mode;
         Source = source;
         Destination = destination;
         Size = size;

         lock (m_listLocker)
         {
            m_items.Add(this);
         }

         // The event fires after registration, so handlers already see this instance in
         // ActiveStatuses.
         if (BeginTransfer != null)
         {
            BeginTransfer(this, EventArgs.Empty);
         }
      }

      ~FileTransferStatus()
      {
         Dispose(false);
      }

      public void UpdateSize(long size) 
      {
         Size = size;
      }

      public void Transfer(long count)
      {
         // Zero or negative counts are ignored: they neither change the total nor add a speed
         // sample.
         if (count <= 0)
         {
            return;
         }

         lock (m_propertyLocker)
         {
            DateTime now = DateTime.Now;
            // Milliseconds since the previous chunk, truncated to whole milliseconds; a zero
            // interval yields a 0 sample rather than a division by zero.
            double duration = (int)(now - LastRecivedDate).TotalMilliseconds;
            LastRecived = count;
            LastRecivedDate = now;
            Recived += count;
            
            // Example: 4096 bytes arriving 200 ms after the last chunk give 4096 / 200 * 1000 =
            // 20480 bytes per second; the division is done in double because duration is double.
            m_perSecond.Enqueue(duration == 0 ? 0 : (LastRecived / duration)*1000);
            // Keeping at most five samples makes PerSecond a moving average, e.g. samples 10000,
            // 20000 and 30000 give 20000.
            if (m_perSecond.Count > 5)
            {
               m_perSecond.Dequeue();
            }

            PerSecond = (long)m_perSecond.Average();
         }
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      protected virtual void Dispose(Boolean disposing)
      {
         // m_disposed makes a repeated Dispose skip removal and the event.
         if (!m_disposed)
         {
            lock (m_listLocker)
            {
               m_items.Remove(this);

               // FinishTransfer is raised after removal, so handlers no longer see this instance
               // in ActiveStatuses.
               if (FinishTransfer != null)
               {
                  FinishTransfer(this, EventArgs.Empty);
               }
            }

            m_disposed = true;
         }
      }
      
      /// <summary>
      /// Picks the unit by strict greater-than thresholds and prints up to two decimals: 1572864
      /// gives "1.5 MB", exactly 1048576 stays "1024 KB", and 512 gives "0.5 KB".
      /// </summary>
      private string GetSize(long value)
      {
         string unit = null;
         double newValue = value;
         if (value > 1073741824L)
         {
            unit = "GB";
            newValue = newValue / 1073741824.0;
         }
         else if (value > 1048576L)
         {
            unit = "MB";
            newValue = newValue / 1048576.0;
         }
         else
         {
            unit = "KB";
            newValue = newValue / 1024.0;
         }

         return string.Format("{0:0.##} {1}", newValue, unit);
      }
   }
}
