// Small working replacement for DOTween: sequences.
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    /// <summary>Tweens and callbacks placed on a timeline; its own time runs linear.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float position;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        List<Item> items = new List<Item>();

        internal Sequence() { }

        public Sequence Append(Tween t) => Insert(duration, t);

        /// <summary>Nests t at atPosition; t leaves the updater's list and is driven by this sequence.</summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            // No validity check happens here: DOTween refuses, with a warning, a tween already
            // nested elsewhere or one added after the sequence started, while this stub nests it
            // anyway.
            DOTween.tweens.Remove(t);
            t.parent = this;
            items.Add(new Item { position = atPosition, tween = t });
            duration = System.Math.Max(duration, atPosition + t.Duration());
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            items.Add(new Item { position = atPosition, callback = callback });
            duration = System.Math.Max(duration, atPosition);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Startup() => items = items.OrderBy(i => i.position).ToList(); // stable

        internal override void ApplyLocal(float local)
        {
            foreach (Item item in items)
            {
                if (killed || item.position > local) return;
                if (item.done) continue;
                if (item.callback != null)
                {
                    item.done = true;
                    item.callback();
                }
                else
                {
                    float full = item.tween.Duration();
                    item.tween.GotoTime(local >= duration ? full : System.Math.Min(local - item.position, full));
                    item.done = item.tween.completed;
                }
            }
        }

        internal override void Rewind()
        {
            foreach (Item item in items)
            {
                item.done = false;
                item.tween?.ResetTime();
            }
        }

        internal override void Drop()
        {
            base.Drop();
            foreach (Item item in items) item.tween?.Drop();
        }
    }
}
