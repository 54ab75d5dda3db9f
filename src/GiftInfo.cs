/*
 * Pairs a string key with a reward; both start null.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GiftInfo
{
    public string key;
	public RewardInfo reward;
}
