using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Puzzle.Spawn;

namespace TorravoUtilities
{
	/// <summary>
	/// Reads and writes the shared ProgressData in persistentDataPath/savedProgress.gd.
	/// </summary>
	public static class SaveLoadProgress
	{
		static string FilePath {
			get { return Application.persistentDataPath + "/savedProgress.gd"; }
		}

		public static void SaveGame() {
			ProgressData data = ProgressData.GetSharedProgressData ();
			using (FileStream file = File.Create (FilePath)) {
				new BinaryFormatter ().Serialize (file, data);
			}
		}

		/// <summary>
		/// Null when there is no file; fresh data when it cannot be read.
		/// </summary>
		public static ProgressData LoadGame() {
			if (!File.Exists (FilePath)) {
				return null;
			}
			try {
				using (FileStream file = File.Open (FilePath, FileMode.Open)) {
					BinaryFormatter bf = new BinaryFormatter ();
					bf.Binder = new ProgressBinder ();
					return (ProgressData)bf.Deserialize (file);
				}
			} catch (Exception e) {
				Debug.LogError ("Progress file not read: " + e.Message);
				return new ProgressData ();
			}
		}

		/// <summary>
		/// Limits deserialization to the progress classes (arrays of them and of ints are not bound
		/// separately); any other type in the file throws.
		/// </summary>
		sealed class ProgressBinder : SerializationBinder
		{
			static readonly Type[] allowed = {
				typeof(ProgressData), typeof(ProgressData.Entry), typeof(GameProgress1010), typeof(TileData)
			};

			public override Type BindToType(string assemblyName, string typeName) {
				foreach (Type type in allowed) {
					if (typeName == type.FullName) {
						return type;
					}
				}
				throw new SerializationException ("Unexpected type in progress file: " + typeName);
			}
		}
	}
}
