/*
 * Saves and loads bridges as a byte stream of two protobuf messages, each with a Fixed32 length
 * prefix: first a header marked valid, then the bridge data. Loading reads the header first,
 * rejects an invalid one, then reads the data and upgrades older save versions. The file-name
 * loader writes an upgraded bridge back to the same file before handing it to the callback.
 * Failures are logged and reported as false or as a null callback argument instead of being
 * thrown.
 */
using System;
using System.IO;
using TordeRel;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;

public class BridgeSerializer
{
	public static bool SerializeBridge(string fileName, BridgeSaveData bridgeData, bool isAdditionalSavegame)
	{
		byte[] protobuf = null;
		if (BridgeSerializer.SerializeBridge(ref protobuf, bridgeData))
		{
			// The flag picks the writer: the wrapped IO file API for additional savegames, or the
			// game's file system otherwise.
			if (isAdditionalSavegame)
			{
				TordeRel.WrappedSystemIO.File.WriteAllBytes(fileName, protobuf);
			}
			else
			{
				CSFileSystem.FileSystem.WriteAllBytes(fileName, protobuf, null, false);
			}
		}
		// Returns false when the bridge could not be serialized, and nothing was written.
		return protobuf != null;
	}

	public static bool SerializeBridge(ref byte[] protobuf, BridgeSaveData bridgeData)
	{
		try
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				if (memoryStream == null)
				{
					Debug.LogError("Can not create bridge in memory");
					return false;
				}
				if (bridgeData == null)
				{
					Debug.LogError("Can not save NULL bridge to memory");
					return false;
				}
				BridgeSaveDataHeader bridgeSaveDataHeader = new BridgeSaveDataHeader();
				bridgeSaveDataHeader.SetValid();
				BridgeConstructorSerializer bridgeConstructorSerializer = new BridgeConstructorSerializer();
				// The header is written first with a fixed 4-byte length prefix, so the reader can
				// read exactly the header before the bridge data. Changing the prefix style or
				// this order would stop existing saves from loading.
				bridgeConstructorSerializer.SerializeWithLengthPrefix(memoryStream, bridgeSaveDataHeader, bridgeSaveDataHeader.GetType(), PrefixStyle.Fixed32, 0);
				bridgeConstructorSerializer.SerializeWithLengthPrefix(memoryStream, bridgeData, bridgeData.GetType(), PrefixStyle.Fixed32, 0);
				memoryStream.Close();
				// MemoryStream.ToArray still returns the written bytes after Close.
				protobuf = memoryStream.ToArray();
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Exception during SerializeBridge: " + ex.Message);
			// On failure protobuf keeps its incoming value.
			return false;
		}
		return true;
	}

	public static void DeserializeBridge(string fileName, Action<BridgeSaveData> onLoaded)
	{
		try
		{
			// The result arrives through a callback, and any result other than FileNotFoundError
			// is treated as readable bytes.
			CSFileSystem.FileSystem.ReadAllBytes(fileName, delegate(byte[] bytes, CSFileSystem.CSFileSystemActionResult result)
			{
				if (result == CSFileSystem.CSFileSystemActionResult.FileNotFoundError)
				{
					Debug.LogError("Can not open bridge file:" + fileName);
					onLoaded.InvokeNullChecked(null);
				}
				else
				{
					bool upgraded = false;
					BridgeSaveData bridgeData;
					if (BridgeSerializer.DeserializeBridge(bytes, out bridgeData, out upgraded))
					{
						if (upgraded)
						{
							// Writes the upgraded bridge back as a regular savegame, so the
							// upgrade runs only once per file.
							BridgeSerializer.SerializeBridge(fileName, bridgeData, false);
						}
						onLoaded.InvokeNullChecked(bridgeData);
					}
					else
					{
						onLoaded.InvokeNullChecked(null);
					}
				}
			});
		}
		catch (Exception ex)
		{
			Debug.LogError("Can not open bridge file:" + fileName + " " + ex.Message);
			onLoaded.InvokeNullChecked(null);
		}
	}

	public static bool DeserializeBridge(byte[] protobuf, out BridgeSaveData bridgeData, out bool serializeAfterConversion)
	{
		bridgeData = null;
		serializeAfterConversion = false;
		try
		{
			using (MemoryStream memoryStream = new MemoryStream(protobuf, false))
			{
				BridgeSaveDataHeader header = null;
				BridgeConstructorSerializer bridgeConstructorSerializer = new BridgeConstructorSerializer();
				header = (BridgeSaveDataHeader)bridgeConstructorSerializer.DeserializeWithLengthPrefix(memoryStream, header, typeof(BridgeSaveDataHeader), PrefixStyle.Fixed32, 0);
				if (!header.IsValid)
				{
					Debug.Log("Invalid BridgeSaveDataHeader");
					return false;
				}
				bridgeData = (BridgeSaveData)bridgeConstructorSerializer.DeserializeWithLengthPrefix(memoryStream, bridgeData, typeof(BridgeSaveData), PrefixStyle.Fixed32, 0);
				// The upgrade changes the header and data just read, in place.
				serializeAfterConversion = FixBridgeSaveDataVersion(header, bridgeData);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Exception during DeSerializeBridge: " + ex.Message);
		}
		// Success is judged by whether bridge data was read, not by whether the try block
		// finished.
		return bridgeData != null;
	}

	private static bool FixBridgeSaveDataVersion(BridgeSaveDataHeader header, BridgeSaveData bridgeData)
	{
		bool result = false;
		// Only saves older than MassiveModdingStrike are changed. For example, a header already at
		// that version returns false and nothing is written back.
		if (header.SaveDataVersion < BridgeSaveDataHeader.Version.MassiveModdingStrike)
		{
			Debug.Log("Promoting savegame from version " + header.SaveDataVersion + " to version " + BridgeSaveDataHeader.Version.MassiveModdingStrike);
			// The track fix depends on the region currently loaded, not on anything stored in the
			// save.
			if (RegionLoader.IsDefaultWorldRegion(SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion))
			{
				Debug.Log("Is a Default World savegame, setting tracks.");
				BridgeSerializer.ExplicitlySetZeroLevelTracks(bridgeData);
			}
			else
			{
				Debug.Log("Data already valid, just incrementing the version.");
			}
			header.SaveDataVersion = BridgeSaveDataHeader.Version.MassiveModdingStrike;
			result = true;
		}
		return result;
	}

	private static void ExplicitlySetZeroLevelTracks(BridgeSaveData bridgeData)
	{
		foreach (BridgeLinkSaveData link in bridgeData.Links)
		{
			if (BridgeController.IsOnZeroLevel(link))
			{
				link.isTrack = BuildTrackMode.crossing;
			}
			else
			{
				link.isTrack = BuildTrackMode.inbetween;
			}
		}
	}
}
