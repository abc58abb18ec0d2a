/*
 * Keeps process-wide counts of deleted items in static state that the deletion limits read.
 * StartDeletion holds a pending count, and FinishDeletion adds it to the totals only after a
 * StartDeletion. AbortDeletion drops the pending count. Reset clears everything, including the
 * after-subtotal flag.
 */
namespace BusinessLogicComponent
{
    public static class DeletionCountHelper
    {
        public static int DeletionCount { get; private set; }
        public static int DeletionAfterSubtotalCount { get; private set; }
        private static bool DeletionInProgress { get; set; }
        public static bool AfterSubtotal { get; private set; }

        public static int Count
        {
            get;
            set;
        }

        public static void StartDeletion(int count)
        {
            Count = count;
            DeletionInProgress = true;
        }

        public static void FinishDeletion()
        {
            if (DeletionInProgress)
            {
                DeletionCount += Count;
                // The pending count is added here only once SubtotalOpened has been called since
                // the last Reset.
                DeletionAfterSubtotalCount += AfterSubtotal ? Count : 0;
            }

            DeletionInProgress = false;
            Count = 0;
        }

        public static void AbortDeletion()
        {
            DeletionInProgress = false;
            Count = 0;
        }

        public static void Reset()
        {
            DeletionCount = 0;
            DeletionAfterSubtotalCount = 0;
            DeletionInProgress = false;
            AfterSubtotal = false;
            Count = 0;
        }

        public static void SubtotalOpened()
        {
            AfterSubtotal = true;
        }
    }
}
