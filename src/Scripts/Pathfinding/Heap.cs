/*
 * Binary heap with a fixed capacity over items that record their own array slot in HeapIndex, so
 * Contains and UpdateItem find an item without searching. The item that compares greatest sits at
 * index 0 and is the one RemoveFirst returns. The capacity is set by the constructor, and the
 * array never grows.
 */
namespace EldaTro
{

    public partial class Heap<T> where T : IHeapItem<T> {

        T[] items;
        int currentItemCount;

        public Heap(int maxHeapSize) {
            items = new T[maxHeapSize];
        }

        public void Add(T item) {
            item.HeapIndex = currentItemCount;
            items[currentItemCount] = item;
            SortUp(item);
            currentItemCount++;
        }

        public T RemoveFirst() {
            T firstItem = items[0];
            currentItemCount--;
            // The last item moves into the root slot and then sinks until neither child compares
            // greater.
            items[0] = items[currentItemCount];
            items[0].HeapIndex = 0;
            SortDown(items[0]);
            return firstItem;
        }

        public void UpdateItem(T item) {
            // This only moves the item toward the root, so it suits an item that now compares
            // greater than before.
            SortUp(item);
        }

        public int Count {
            get {
                return currentItemCount;
            }
        }

        public bool Contains(T item) {
            // Looks only at the slot the item's own HeapIndex points to.
            return object.Equals(items[item.HeapIndex], item);
        }

        void SortUp(T item) {
            // The parent of slot i is (i-1)/2, so slot 5 has parent 2. Integer division maps the
            // root to itself.
            int parentIndex = (item.HeapIndex-1)/2;
            
            while (true) {
                T parentItem = items[parentIndex];
                if (item.CompareTo(parentItem) > 0) {
                    Swap (item,parentItem);
                }
                else {
                    break;
                }

                parentIndex = (item.HeapIndex-1)/2;
            }
        }

        void SortDown(T item) {
            while (true) {
                int childIndexLeft = item.HeapIndex * 2 + 1;
                int childIndexRight = item.HeapIndex * 2 + 2;
                if (childIndexLeft >= currentItemCount)
                    return;

                int swapIndex = childIndexLeft;
                // The item is compared with whichever child compares greater, so the larger child
                // is the one that rises.
                if (childIndexRight < currentItemCount && items[childIndexLeft].CompareTo(items[childIndexRight]) < 0)
                    swapIndex = childIndexRight;

                if (item.CompareTo(items[swapIndex]) >= 0)
                    return;

                Swap(item, items[swapIndex]);
            }
        }

        void Swap(T itemA, T itemB) {
            // Both array slots and both stored indices are exchanged together, keeping HeapIndex
            // equal to the real position.
            items[itemA.HeapIndex] = itemB;
            items[itemB.HeapIndex] = itemA;
            int itemAIndex = itemA.HeapIndex;
            itemA.HeapIndex = itemB.HeapIndex;
            itemB.HeapIndex = itemAIndex;
        }
    }
}
