/*
 * Keeps every recorded timing per action type and derives min, max, average and median from them
 * on demand. A type with no records yields all zeros.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ComponentsLightning.PerformanceMeasurement {
    public class PerformanceStatistics {
        private readonly Dictionary<PerformanceActionType, List<int>> dictTypeAndTimings;

        public PerformanceStatistics() {
            this.dictTypeAndTimings = new Dictionary<PerformanceActionType, List<int>>();
        }

        public void AddRecord(PerformanceActionType type, int elapsed, int? renderTime) {
            // Render time is added only when positive, so 350 and 120 give 470. A negative total,
            // such as -1 with no render time, is not stored.
            var finalElaps = (renderTime.HasValue == true && renderTime.Value > 0) ? elapsed + renderTime.Value : elapsed;

            if (finalElaps < 0) {
                return;
            }

            if (this.dictTypeAndTimings.ContainsKey(type) == false) {
                this.dictTypeAndTimings.Add(type, new List<int>() {finalElaps});
            } else {
                this.dictTypeAndTimings[type].Add(finalElaps);
            }
        }

        public PerformanceMinMaxAverage GetStats(PerformanceActionType type) {
            if (this.dictTypeAndTimings.TryGetValue(type, out var list)) {
                // The int cast truncates the average, so 100.5 becomes 100. The median sorts
                // descending and takes index Count/2: [100, 300, 200] gives 200, and for an even
                // count [10, 20, 30, 40] gives 20, the lower middle value.
                return new PerformanceMinMaxAverage {
                    Type = type,
                    Min = list.Min(),
                    Max = list.Max(),
                    Avg = (int) list.Average(),
                    Median = list.OrderByDescending(x => x).ElementAt(list.Count / 2),
                    Count = list.Count
                };
            }
            
            return new PerformanceMinMaxAverage {
                Type = type,
                Min = 0,
                Max = 0,
                Avg = 0,
                Median = 0,
                Count = 0
            };
        }
    }
}
