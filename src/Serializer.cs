/*
 * Writes a Dictionary<int, string> to a stream in binary form and reads it back. The layout is an
 * Int32 count, then each key as an Int32 followed by its value as a length-prefixed BinaryWriter
 * string. The writer and reader are not disposed, so the caller's stream stays open.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public static class Serializer {
    public static void Serialize(Dictionary<int, string> dictionary, Stream stream)
    {
        var writer = new BinaryWriter(stream);
        writer.Write(dictionary.Count);
        foreach (var pair in dictionary)
        {
            writer.Write(pair.Key);
            // A null value makes BinaryWriter.Write throw ArgumentNullException.
            writer.Write(pair.Value);
        }
        writer.Flush();
    }
    
    public static Dictionary<int, string> Deserialize(Stream stream)
    {
        var reader = new BinaryReader(stream);
        int length= reader.ReadInt32();
        Dictionary<int, string> dictionary= new Dictionary<int, string>(length);
        for (int i=0;i<length;i++)
        {
            int key = reader.ReadInt32();
            string value = reader.ReadString();

            // Add throws on a repeated key, and a truncated stream throws EndOfStreamException
            // from the reads above.
            dictionary.Add(key, value);
        }
        return dictionary;
    }
}
