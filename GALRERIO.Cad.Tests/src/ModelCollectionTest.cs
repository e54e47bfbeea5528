/*
 * Unit tests for ModelItemCollection, covering count, membership, enumeration, indexing and the
 * added and removed events. MSTest creates a new instance of the test class for each test method,
 * so the collection and observer fields start empty and at zero in every test, and no test sees
 * another's items. The event tests hook the nested observer's handlers to OnItemAdded or
 * OnItemRemoved, and the observer's running count is what gets asserted.
 */
#region

using GALRERIO.Cad.CoreLib;
using Microsoft.VisualStudio.TestTools.UnitTesting;

#endregion

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class ModelCollectionTest
    {
        /// <summary>
        /// Shared by the event tests; its count moves only after one of its handlers has been
        /// subscribed to the collection.
        /// </summary>
        private readonly TestEventObserver observer = new TestEventObserver();
        
        private readonly ModelItemCollection collection = new ModelItemCollection();


        public TestContext TestContext { get; set; }

        /// <summary>
        /// Counts raised events: one handler adds one and the other subtracts one, so hooking them
        /// to the add and remove events leaves the count at adds minus removes.
        /// </summary>
        private class TestEventObserver
        {
            public TestEventObserver()
            {
                EventRaiseCount = 0;
            }

            public void OnRaiseIncrease(object sender, System.EventArgs args)
            {
                EventRaiseCount++;

            }

            public void OnRaiseDecrease(object sender, System.EventArgs args)
            {
                EventRaiseCount--;

            }

            public int EventRaiseCount { get; private set; }
        }

        [TestMethod, TestCategory("Project")]
        public void ModelCollectionConstructorTest()
        {
            Assert.IsNotNull(collection);
        }

        [TestMethod, TestCategory("Project")]
        public void ModelCollectionAddItemTest()
        {
            Assert.AreEqual(0, collection.Count);
            // The item is built with a null argument; the test needs only something to store.
            collection.Add(new ModelItem(null));
            Assert.AreEqual(1, collection.Count);
        }

        [TestMethod, TestCategory("Project")]
        public void ModelCollectionRemoveItemTest()
        {
            var item = new ModelItem(null);
            collection.Add(item);
            Assert.AreEqual(1, collection.Count);
            collection.Remove(item);
            Assert.AreEqual(0, collection.Count);
        }

        [TestMethod, TestCategory("Project")]
        public void ModelCollectionEnumTest()
        {
            collection.Add(new ModelItem(null));
            collection.Add(new ModelItem(null));
            collection.Add(new ModelItem(null));

            Assert.AreEqual(3, collection.Count);
            int cntr = 0;
            // Enumeration must yield each of the three added items, none of them null, so the loop
            // counter ends equal to Count.
            foreach (ModelItem o in collection)
            {
                Assert.AreEqual(true, o != null);
                cntr++;
            }
            Assert.AreEqual(3, cntr);
        }

        /// <summary>Test collection conatins.</summary>
        [TestMethod, TestCategory("Project")]
        public void ModelCollectionContainsTest()
        {
            // The cast gives the null literal the ModelItem type; an empty collection must answer
            // false for it rather than throw.
            Assert.AreEqual(false, collection.Contains((ModelItem)null));
            var item = new ModelItem();
            collection.Add(item);
            Assert.AreEqual(true, collection.Contains(item));
            collection.Remove(item);
            Assert.AreEqual(false, collection.Contains(item));
        }

        [TestMethod, TestCategory("Project")]
        public void ModelCollectionClearTest()
        {
            collection.Add(new ModelItem());
            collection.Add(new ModelItem());
            // Subscribed after the two adds, so only the removals made by Clear are counted, and
            // two items give a count of 2.
            collection.OnItemRemoved += observer.OnRaiseIncrease;
            collection.Clear();
            Assert.AreEqual(collection.Count, 0);
            Assert.AreEqual(2, observer.EventRaiseCount);
        }

        [TestMethod, TestCategory("Project")]
        public void ModelCollectionAddAndRemoveTest()
        {
            collection.OnItemAdded += observer.OnRaiseIncrease;
            // Adds increment and removes decrement, so the count is 2 after both adds and back to
            // 0 once both items are removed.
            collection.OnItemRemoved += observer.OnRaiseDecrease;
            var itemArray = new ModelItem[] { new ModelItem(), new ModelItem() };
            collection.Add(itemArray[0]);
            collection.Add(itemArray[1]);
            Assert.AreEqual(2, observer.EventRaiseCount);

            collection.Remove(itemArray[0]);
            collection.Remove(itemArray[1]);
            Assert.AreEqual(0, observer.EventRaiseCount);
        }

        [TestMethod, TestCategory("Project")]
        public void ModelCollectionIndexedTest()
        {
            var item = new ModelItem();
            collection.Add(item);
            // The first item added is expected at index 0.
            Assert.AreEqual(collection[0], item);
        }
    }
}
