/*
 * Wraps a getter and a setter delegate behind one Value property; nothing is stored, so every read
 * calls the getter and every write calls the setter.
 */
namespace CommonLightweightUtils.PropertyAccessor
{
    public class PropertyAccessor<T>
    {
        private readonly Getter _getter;
        private readonly Setter _setter;

        public PropertyAccessor(Getter getter, Setter setter)
        {
            _getter = getter;
            _setter = setter;
        }

        public T Value
        {
            get => _getter();
            set => _setter(value);
        }

        public delegate T Getter();
        public delegate void Setter(T property);
    }
}
