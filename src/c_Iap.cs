/*
 * A serializable container that carries one payload string.
 */
using System;

[Serializable]
public class c_Iap
{
	public string Payload;
}
