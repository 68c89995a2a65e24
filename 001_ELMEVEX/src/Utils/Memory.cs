/*
 * Measures heap use by forcing full collections and reading the collector's total memory before
 * and after caller-supplied delegates run.
 */
namespace ELMEVEX.Utils {
    using System;

    public static class Memory {
        public static Int64 GetObjectSize(Func<Object> objectCreate) {
            // Warm-up call keeps first-invocation costs, such as type initialization, out of the
            // reading.
            objectCreate.Invoke();

            Int64 beforeMen = GC.GetTotalMemory(true);
            Object o = objectCreate.Invoke();
            Int64 afterMen = GC.GetTotalMemory(true);

            if (o == null) return 0;

            // Heap growth over the second call, less a fixed 8 bytes.
            return afterMen - beforeMen - 8;
        }

        public static Boolean TestMemoryLeak(Action testAction, Action snapshotAction, Int32 testCount) {
            Int64 beforeMen = GC.GetTotalMemory(true);

            testAction.Invoke();
            
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.WaitForFullGCComplete();

            snapshotAction.Invoke();

            for (Int32 i = 0; i < testCount; i++) {
                testAction.Invoke();
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.WaitForFullGCComplete();

            snapshotAction.Invoke();

            Int64 afterMen = GC.GetTotalMemory(true);
            
            // True only on exact equality of the reading taken before the first run and the one
            // taken after all testCount + 1 runs.
            return beforeMen == afterMen;
        }
    }
}
