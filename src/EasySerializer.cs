/*
 * Saves an object graph to a file and reads it back with a BinaryFormatter. Both directions share
 * one setup: the Mono environment variable is set, and a binder resolves every stored type name
 * against the currently executing assembly. Deserialization returns null when the file is absent,
 * and both methods close the stream even when the formatter throws.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

public class EasySerializer
{
    public static void SerializeObjectToFile(object serializableObject, string filePath)
    {

        SetEnvironmentVariables();

        // FileMode.Create truncates an existing file, so the old contents are gone before
        // serialization starts.
        Stream stream = System.IO.File.Open(filePath, FileMode.Create);

        BinaryFormatter bf = new BinaryFormatter();

        bf.Binder = new VersionDeserializationBinder();

        try
        {
            bf.Serialize(stream, serializableObject);
        }
        finally
        {
            stream.Close();
        }
    }

    public static object DeserializeObjectFromFile(string filePath)
    {
        if (!System.IO.File.Exists(filePath))
            return null;

        SetEnvironmentVariables();

        Stream stream = null;
        try
        {
            stream = System.IO.File.Open(filePath, FileMode.Open);
        }
        catch (FileNotFoundException)
        {
            return null;
        }

        BinaryFormatter bf = new BinaryFormatter();

        bf.Binder = new VersionDeserializationBinder();
        object result;
        try
        {
            result = bf.Deserialize(stream);
        }
        finally
        {
            stream.Close();
        }

        return result;
    }
    

    private static void SetEnvironmentVariables()
    {
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }

    public static void Delete(string filename)
    {
        if (File.Exists(filename))
            File.Delete(filename);
    }
}

public sealed class VersionDeserializationBinder : System.Runtime.Serialization.SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
        {
            Type typeToDeserialize = null;

            // The assembly name stored in the stream is discarded, so a saved type resolves as
            // long as its full name exists in the current assembly; Type.GetType returns null when
            // it does not.
            assemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName;

            typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));

            return typeToDeserialize;
        }
        return null;
    }
}
