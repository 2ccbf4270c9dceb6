// Stand-in for Xbim written for this project (not the Xbim library): the entity collection of an
// opened file and the base of the entity classes.
using System;
using System.Collections.Generic;
using System.Linq;
using Xbim.IO.Step21;

namespace Xbim.Common
{
    /// <summary>The entities of an opened model.</summary>
    public interface IEntityCollection
    {
        /// <summary>Every entity of the file that is a T, in file order.</summary>
        IEnumerable<T> OfType<T>();
    }
}

namespace Xbim.Common.Model
{
    /// <summary>
    /// Holds the records of a file and makes typed entities from them on first use; records of types
    /// that the factory does not know stay records only.
    /// </summary>
    internal sealed class StepModel : IEntityCollection, IDisposable
    {
        private Dictionary<int, StepRecord> records;
        private readonly Func<StepRecord, StepModel, PersistEntity> create;
        private readonly Dictionary<int, PersistEntity> entities = new Dictionary<int, PersistEntity>();
        private readonly Dictionary<Type, ILookup<int, PersistEntity>> inverses = new Dictionary<Type, ILookup<int, PersistEntity>>();

        public StepModel(Dictionary<int, StepRecord> records, Func<StepRecord, StepModel, PersistEntity> create)
        {
            this.records = records;
            this.create = create;
        }

        public IEnumerable<T> OfType<T>() => Records.Keys.Select(Get).OfType<T>();

        /// <summary>The entity #label, or null when there is none or its type is not read.</summary>
        public PersistEntity Get(int label)
        {
            if (!entities.TryGetValue(label, out PersistEntity entity))
            {
                entity = Records.TryGetValue(label, out StepRecord record) ? create(record, this) : null;
                entities[label] = entity;
            }
            return entity;
        }

        /// <summary>The T entities whose forward references include #label (an inverse attribute).</summary>
        public IEnumerable<T> Inverse<T>(int label, Func<T, IEnumerable<int>> forward) where T : PersistEntity
        {
            if (!inverses.TryGetValue(typeof(T), out ILookup<int, PersistEntity> lookup))
            {
                lookup = OfType<T>().SelectMany(t => forward(t).Select(l => new { l, t })).ToLookup(p => p.l, p => (PersistEntity)p.t);
                inverses[typeof(T)] = lookup;
            }
            return lookup[label].Cast<T>();
        }

        private Dictionary<int, StepRecord> Records => records ?? throw new ObjectDisposedException(nameof(StepModel));

        public void Dispose()
        {
            records = null;
            entities.Clear();
            inverses.Clear();
        }
    }

    /// <summary>An entity read from a record; attributes are read by position.</summary>
    internal abstract class PersistEntity
    {
        private readonly StepRecord record;

        protected PersistEntity(StepRecord record, StepModel model)
        {
            this.record = record;
            Model = model;
        }

        public int EntityLabel => record.Label;

        protected StepModel Model { get; }

        protected object Arg(int i) => i < record.Args.Count ? record.Args[i] : null;

        protected T Ref<T>(int i) where T : class => Arg(i) is StepRef r ? Model.Get(r.Label) as T : null;

        protected IEnumerable<int> RefLabels(int i) => (Arg(i) as List<object> ?? new List<object>()).OfType<StepRef>().Select(r => r.Label);

        protected IEnumerable<T> Refs<T>(int i) => RefLabels(i).Select(Model.Get).OfType<T>();
    }
}
