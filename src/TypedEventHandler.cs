/*
 * Declares an event handler delegate typed on both its sender and its EventArgs-derived argument.
 */
using System;

public delegate void TypedEventHandler<T, U>(T sender, U e) where U : EventArgs;
