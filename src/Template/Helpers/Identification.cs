/*
 * Serializable username and password pair whose password is hidden in the Unity inspector. The
 * copy constructor copies both fields. Equals is an overload, not an override of object.Equals,
 * and compares both strings by value.
 */
using System;
using UnityEngine;

namespace Template.Helpers
{
	[Serializable]
	public class Identification
	{
		public string username;
		[HideInInspector]
		public string password;

		public Identification(){}

		public Identification(string username, string password)
		{
            this.username = username;
            this.password = password;
		}
        
		public Identification(Identification identification)
		{
            username = identification.username;
            password = identification.password;
		}

		public bool Equals(Identification identification)
		{
            return username == identification.username && password == identification.password;
		}
	}
}
