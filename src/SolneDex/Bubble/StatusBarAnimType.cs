/*
 * Maps animation type names to enum values and back; the same names are used as Animation clip
 * names.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble
{

	public class StatusBarAnimType 
	{

		public enum Type
		{
			None,
			BotInAnim,
			BotOutAnim,
			SidRootAnim,
			SidRootOut,
			TopbarAnim,
			TopBarOut,
			TopBarRoot,
			TopBarRootOutAnim
		}

		
		public static Type NameToType(string name) {
			// Names that are not defined, including case mismatches, map to None instead of
			// throwing.
			if(!Enum.IsDefined(typeof(Type),name)){
				return Type.None;
			}
			
			return (Type)Enum.Parse(typeof(Type), name);
		}
		
		public static string TypeToName(Type type) {	
			return type.ToString();
		}
		

	}
}
