/*
 * Runs a batch of posts one after another through a PostStarter. Start copies the items,
 * subscribes to WriterFinished and starts the first one. Each finish event for a queued item
 * removes that item and starts the next. The handler is detached when the queue empties or when a
 * run fails to start.
 */
using System;
using System.Collections.Generic;
using SOLSAREL.Models;

namespace ScriptIDE
{
    public class PostBatchRunner
    {
        private PostStarter Starter;
        /// <summary>
        /// Working queue; the item at index 0 is the one currently running.
        /// </summary>
        private List<PostInfo> Items;
        public PostBatchRunner(PostStarter starter)
        {
            this.Starter = starter;
        }
        public void Start(IEnumerable<PostInfo> items)
        {
            this.Items = new List<PostInfo>(items);
            this.Starter.WriterFinished += Starter_WriterFinished;
            this.StartNext();
        }

        /// <summary>
        /// Finish events for items that are not in this queue are ignored, so other runs on the
        /// same starter do not advance the batch.
        /// </summary>
        private void Starter_WriterFinished(PostInfo postData, PostPResult result)
        {
            if (this.Items.Contains(postData))
            {
                this.Items.Remove(postData);
                this.StartNext();
            }
        }
        private void StartNext()
        {
            if (this.Items.Count > 0)
            {
                // A run that is not started never reports its finish, so the runner detaches as
                // it does when the queue is empty.
                if (!this.Starter.RunPost(this.Items[0]))
                    this.Starter.WriterFinished -= Starter_WriterFinished;
            }
            else
            {
                this.Starter.WriterFinished -= Starter_WriterFinished;
            }
        }
    }
}
