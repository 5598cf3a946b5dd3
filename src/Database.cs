/*
 * Keeps one JSON settings value in SettingsData.dat under Unity's persistent data path, through a
 * shared instance created on first use. SaveGame writes the JSON text as a single length-prefixed
 * string with BinaryWriter. LoadGame reads it back with BinaryReader.ReadString and parses it.
 * ResetGame deletes the file.
 */
using UnityEngine;
using System;
using System.IO;


public class Database
{
    private static Database instance;

    // -------- Constructor ------- //
    public Database() { }
    public static Database Instance
    {
        get
        {
            if (instance == null)
                instance = new Database();

            return instance;
        }
    }

    public void SaveGame(Ferr_JSONValue aJSON)
    {
        // File.Create replaces any existing save, so each call leaves exactly one JSON string in
        // the file.
        FileStream l_FileStream = File.Create(Application.persistentDataPath + "/SettingsData.dat");
        BinaryWriter l_Writer = new BinaryWriter(l_FileStream);
        l_Writer.Write(aJSON.ToString());
        l_Writer.Close();
    }

    public Ferr_JSONValue LoadGame()
    {
        if (File.Exists(Application.persistentDataPath + "/SettingsData.dat"))
        {
            FileStream l_FileStream = File.Open(Application.persistentDataPath + "/SettingsData.dat", FileMode.Open);
            BinaryReader l_Reader = new BinaryReader(l_FileStream);
            Ferr_JSONValue l_JSON = new Ferr_JSONValue();
            try
            {
                l_JSON.FromString(l_Reader.ReadString());
            }
            catch (Exception)
            {
                // A parse failure returns null, the same result as a missing file, so callers
                // cannot tell the two apart.
                l_JSON = null;
            }
            l_Reader.Close();

            return l_JSON;
        }
        return null;
    }

    public void ResetGame()
    {
        if (File.Exists(Application.persistentDataPath + "/SettingsData.dat"))
        {
            File.Delete(Application.persistentDataPath + "/SettingsData.dat");
        }
    }
}
