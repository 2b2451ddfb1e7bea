/*
 * Adds a typed Value; IEquatable<T> lets the property be compared against a raw T.
 */
using System;

namespace Garletor.Enterprise.Api.ObjectModel
{
     public interface ICeafProperty<T> : ICeafProperty, IEquatable<T>
    {
        T Value { get; set; }
    }
}
