/*
 * Defines a generic event-argument type that carries one Data value fixed by its constructor,
 * along with ready-made subclasses for object, string and int payloads.
 */
using System;

namespace System
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T data)
        {
            this.Data = data;
        }

        public T Data { get; private set; }
    }

    public class ObjectEventArgs : EventArgs<object>
    {
        public ObjectEventArgs(object data) : base(data) { }
    }

    public class StringEventArgs : EventArgs<string>
    {
        public StringEventArgs(string data) : base(data) { }
    }

    public class Int32EventArgs : EventArgs<int> {
        public Int32EventArgs(int data) : base(data) { }
    }
}
