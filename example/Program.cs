/*
 * Builds UserIDs from a string, a 32-byte array, a stream over that array and another UserID,
 * prints each as text and hex, then shows a 5-byte array being rejected.
 */
using System;
using System.IO;
using DPFP.Error;
using DPFP.ID;

class Program {
    static void Print(string Source, UserID Id) {
        Console.WriteLine(Source + ": \"" + Id.ToString() + "\" " + BitConverter.ToString(Id.Bytes));
    }

    static void Main() {
        byte[] Raw = new byte[32];
        for (int i = 0; i < Raw.Length; i++)
            Raw[i] = (byte)(i % 2 == 0 ? 'A' + i / 2 : 0);
        UserID FromString = new UserID("alice");
        Print("string", FromString);
        Print("bytes", new UserID(Raw));
        Print("stream", new UserID(new MemoryStream(Raw)));
        Print("copy", new UserID(FromString));
        Console.WriteLine($"interpolated: {FromString}");
        try {
            new UserID(new byte[5]);
        } catch (InvalidIDException Error) {
            Console.WriteLine("5 bytes: " + Error.Message + " (" + Error.ErrorCode + ")");
        }
    }
}
