/*
 * Declares the link model's exceptions: one built on the wrappers' formatted base exception, and
 * one for empty values.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.Exceptions;

using System;

using Welletec.Polynom.Wrapper.Common.Extensions.Model;

public class LinksException(string message, params object[] args) : WrappersException(message, args);
public class ValueCannotBeEmptyException(string message) : Exception(message);
