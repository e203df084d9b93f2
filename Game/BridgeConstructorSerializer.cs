using System;
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;

/// <summary>
/// The protocol buffers model of the save files: the save contracts, with the engine's vectors
/// as their x and y.
/// </summary>
public class BridgeConstructorSerializer
{
    private static readonly RuntimeTypeModel model = CreateModel();

    private static RuntimeTypeModel CreateModel()
    {
        var typeModel = RuntimeTypeModel.Create();
        typeModel.Add(typeof(Vector2), false).Add("x", "y");
        return typeModel;
    }

    public void SerializeWithLengthPrefix(Stream destination, object value, Type type, PrefixStyle style, int fieldNumber)
    {
        model.SerializeWithLengthPrefix(destination, value, type, style, fieldNumber);
    }

    public object DeserializeWithLengthPrefix(Stream source, object value, Type type, PrefixStyle style, int fieldNumber)
    {
        return model.DeserializeWithLengthPrefix(source, value, type, style, fieldNumber);
    }
}
