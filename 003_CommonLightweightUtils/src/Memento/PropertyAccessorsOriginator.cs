/*
 * Snapshots and restores values through a fixed list of PropertyAccessor instances, acting as the
 * originator for a memento that is an immutable list of values in accessor order.
 */
using System.Collections.Immutable;
using System.Linq;
using CommonLightweightUtils.PropertyAccessor;

namespace CommonLightweightUtils.Memento
{
    public class PropertyAccessorsOriginator<T> : IOriginator<IImmutableList<T>>
    {
        private readonly IImmutableList<PropertyAccessor<T>> _propertyAccessors;

        public PropertyAccessorsOriginator(IImmutableList<PropertyAccessor<T>> propertyAccessors)
        {
            _propertyAccessors = propertyAccessors;
        }

        public IImmutableList<T> GetMemento() => _propertyAccessors.Select(accessor => accessor.Value).ToImmutableList();
        public void RestoreFromMemento(IImmutableList<T> memento)
        {
            // Writes by position: memento [1, 2] sets accessors 0 and 1. A shorter memento leaves
            // later accessors unchanged, and a longer one throws on the index.
            for (var i = 0; i < memento.Count; i++)
            {
                _propertyAccessors[i].Value = memento[i];
            }
        }
    }
}
