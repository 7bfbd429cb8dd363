/*
 * Defines two exceptions: one with a fixed invalid-packet message, and one naming a column that
 * holds null.
 */
using System;

namespace Welletec.Plm.DataPacket;

public class InvalidDataPacketException : Exception
{
    public InvalidDataPacketException() : base("Invalid DataPacket")
    {
    }
}

public class DataPacketNullValueException : Exception
{
    public DataPacketNullValueException(string name) : base("Column " + name + " has null value")
    {
    }
}
