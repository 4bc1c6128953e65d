/*
 * Declares the string keys that name an actor's properties: identity, access and voice flags,
 * health, server connection state, death records, play and spawn times, and PvP. The class holds
 * only constants, so any code that reads or writes an actor property must use the same text for it
 * to match.
 */
using System;

namespace Quavolia.SotA.Operations
{
	// Parameters that can be used with Actor properties
	static class ActorParameter
{
	// Constants
	public const String CharacterName = "cn";
	/// <summary>
	/// Some keys spell out the property name, while others, such as the connection flags below, are
	/// short codes.
	/// </summary>
	public const String AccessFlags = "AccessFlags";
	public const String Devoiced = "Devoiced";
	public const String Disconnected = "Disconnected";
	public const String TitleId = "TitleId";
	public const String MaxHP = "MaxHP";
	public const String CurrentHP = "CurrentHP";
	public const String ConnectedToGroupServer = "isconntogs";
	public const String ConnectedToSceneServer = "isconntoss";
	public const String HasAcceptableFramerate = "haf";
	public const String GMGhostEnabled = "gh";
	public const String Invulnerable = "in";
	public const String RansomAllowed = "ransom";
	public const String CharacterState = "$";
	public const String DeathTime = "ld";
	public const String DeathSceneIndex = "ldsi";
	public const String LastPlayTimeTicks = "lpt";
	public const String LastPlayTimeSync = "lps";
    public const String LastSpawnTime = "lst";
    public const String SpecialEffectTime = "spt";
	public const String HealthLockState = "ls";
    public const String OpenPVP = "opvp";
}
}
