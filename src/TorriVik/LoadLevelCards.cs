/*
 * Serializable classes for a JSON payload whose value field carries a list of card strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorriVik
{
	[Serializable]
	public class JsonDataClass
	{
		public int systime;
		public LoadCards value;
		public string type;
	}
	[Serializable]
	public class LoadCards
	{
		public List<string> cards;
	}
}
