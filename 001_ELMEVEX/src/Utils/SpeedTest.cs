/*
 * Times delegates with a stopwatch and compares two of them. Test forces a full collection before
 * each timing. Compare calls Test repeatedly for both actions, swaps their order halfway, and
 * averages the totals. It wraps the averages in CompareResult, whose ToString reports the gap in
 * milliseconds and percent.
 */
namespace ELMEVEX.Utils {
    using System;
    using System.Text;
    using System.Threading;
    using System.Diagnostics;


    public static class SpeedTest {
        public static TimeSpan Test(Action action) {
            return Test(1, action);
        }

        public static TimeSpan Test(Int32 actionLoopCount, Action action) {
            Guard.ArgumentPositive(actionLoopCount, "actionLoopCount");
            Guard.ArgumentNotNull(action, "action");

            // Collecting and finishing finalizers first keeps garbage left by earlier runs from
            // being collected inside the timed loop.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.WaitForFullGCComplete();
            Thread.Sleep(1);

            Stopwatch watch = new Stopwatch();
            watch.Start();
            for (Int32 i = 0; i < actionLoopCount; i++) {
                action.Invoke();
            }
            watch.Stop();

            // Total time for all actionLoopCount invocations, not per invocation.
            return watch.Elapsed;
        }

        public static CompareResult Compare(Int32 testCount, Action action, Action action2) {
            return Compare(testCount, 1, action, action2);
        }

        public static CompareResult Compare(Int32 testCount, Int32 actionLoopCount, Action action, Action action2) {
            Guard.ArgumentPositive(testCount, "testCount");
            Guard.ArgumentPositive(actionLoopCount, "actionLoopCount");
            Guard.ArgumentNotNull(action, "action");
            Guard.ArgumentNotNull(action2, "action2");
            
                TimeSpan t = new TimeSpan();
                TimeSpan t2 = new TimeSpan();
                
                // The first (testCount + 1) / 2 rounds run action first, and the remaining
                // testCount / 2 rounds run action2 first, so each action is timed exactly
                // testCount times; with testCount 5 that is 3 rounds, then 2.
                for (Int32 i = 0; i < (testCount + 1) / 2; i++) {
                    t += Test(actionLoopCount, action);
                    t2 += Test(actionLoopCount, action2);
                }
                for (Int32 i = 0; i < testCount / 2; i++) {
                    t2 += Test(actionLoopCount, action2);
                    t += Test(actionLoopCount, action);
                }
                
                // Average time of one Test call, that is, of actionLoopCount invocations; integer
                // tick division drops any remainder.
                t = new TimeSpan(t.Ticks / testCount);
                t2 = new TimeSpan(t2.Ticks / testCount);
                
                return new CompareResult(t, t2);
        }


        public class CompareResult {
            public TimeSpan T1 { get; private set; }
            public TimeSpan T2 { get; private set; }
            /// <summary>
            /// Positive when the first action was slower.
            /// </summary>
            public TimeSpan Difference {
                get { return T1 - T2; }
            }


            public CompareResult(TimeSpan t1, TimeSpan t2) {
                T1 = t1;
                T2 = t2;
            }


            public override System.String ToString() {
                return ToString("T1", "T2");
            }

            public System.String ToString(System.String t1Name, System.String t2Name) {
                Guard.ArgumentIsNotNullOrEmpty(t1Name, "t1Name");
                Guard.ArgumentIsNotNullOrEmpty(t2Name, "t2Name");

                StringBuilder sb = new StringBuilder();

                sb.AppendFormat("{0}: {1} ms", t1Name, T1.TotalMilliseconds);
                sb.AppendLine();
                    
                sb.AppendFormat("{0}: {1} ms", t2Name, T2.TotalMilliseconds);
                sb.AppendLine();

                sb.AppendLine("Result: ");

                if (T1 == T2) {
                    sb.AppendFormat("\tEquals");
                } else if (T1 > T2) {
                    sb.AppendFormat("\tDifference: {0} ms", (T1 - T2).TotalMilliseconds);
                    sb.AppendLine();
                    // Percent is taken relative to the slower time: T1 200 ms and T2 150 ms give
                    // 50 / 200 = 25% faster.
                    sb.AppendFormat("\t{0} is FASTER by {1:0.000000}%", t2Name, (T1 - T2).Ticks / (Double)T1.Ticks * 100.0d);
                } else if (T1 < T2) {
                    sb.AppendFormat("\tDifference: {0} ms", (T2 - T1).TotalMilliseconds);
                    sb.AppendLine();
                    // Here T2 is the slower time and is the base, so T1 150 ms and T2 200 ms also
                    // give 25%.
                    sb.AppendFormat("\t{0} is SLOWER by {1:0.000000}%", t2Name, (T2 - T1).Ticks / (Double)T2.Ticks * 100.0d);
                }

                return sb.ToString();
            }
        }
    }
}
