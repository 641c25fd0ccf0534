/// <summary>
/// Packet shapes for control calls, where each request names its action in a func field.
/// Purchase-style requests extend ReqPacketIAPReceipt and add a numeric id; each response wraps one
/// named data block and forwards IsError to it, except the rating reward response, which defines no
/// IsError.
/// </summary>
[System.Serializable]
public class ReqPacketControl : ReqPacketBase
{
    public string func;
}

[System.Serializable]
public class ReqPacketControlGetSpecialLevelReward : ReqPacketBase
{
  public string func;
  public int gid;
}

[System.Serializable]
public class ReqPacketControlBuySubscription : ReqPacketIAPReceipt
{
  public string func;
  public int lid;
}

[System.Serializable]
public class ReqPacketControlBuyPackage : ReqPacketIAPReceipt
{
  public string func;
  public int lid;
  public int event_type;
}

[System.Serializable]
public class ReqPacketControlBuyCohort : ReqPacketIAPReceipt
{  
  public int cid;
  public string func;
}

[System.Serializable]
public class ReqPacketControlSetCohortSaleTime : ReqPacketIAPReceipt
{
  public int cid;
  public string func;
}

[System.Serializable]
public class ResPacketControlClaimSpecificLevelBonus : ResPacketBase, IPacketBaseError
{
    public PacketDataClaimSpecificLevelBonus m_GET_SPECIAL_LEVEL_REWARD;

    public bool IsError()
    {
        return m_GET_SPECIAL_LEVEL_REWARD.IsError();
    }
}

[System.Serializable]
public class ResPacketControlBuySubscription : ResPacketBase, IPacketBaseError
{
  public PacketDataBuySubscription m_BUY_SUBSCRIPTION;

  public bool IsError()
  {
    return m_BUY_SUBSCRIPTION.IsError();
  }
}

[System.Serializable]
public class ResPacketControlBuyPackage : ResPacketBase, IPacketBaseError
{
  public PacketDataBuyPackage m_BUY_PACKAGE;

  public bool IsError()
  {
    return m_BUY_PACKAGE.IsError();
  }
}

[System.Serializable]
public class ResPacketControlBuyCohort : ResPacketBase, IPacketBaseError
{
  public PacketDataBuyCohort m_BUY_COHORT;

  public bool IsError()
  {
    return m_BUY_COHORT.IsError();
  }
}

[System.Serializable]
public class ResPacketControlBuyCoinTutorial : ResPacketBase, IPacketBaseError
{
  public PacketDataBuyCoinTutorial m_TUTORIAL_FREE_COIN;

  public bool IsError()
  {
    return m_TUTORIAL_FREE_COIN.IsError();
  }
}

[System.Serializable]
public class ResPacketControlCohortTime : ResPacketBase, IPacketBaseError
{
  /// <summary>
  /// Reuses PacketDataBuyCohort, so the cohort time reply is read with the cohort purchase data
  /// type under a different field name.
  /// </summary>
  public PacketDataBuyCohort m_COHORT_TIME;

  public bool IsError()
  {
    return m_COHORT_TIME.IsError();
  }
}

[System.Serializable]
public class ResPacketRatingReward : ResPacketBase
{
    /// <summary>
    /// This response implements no IsError of its own, so a caller checks this data block itself.
    /// </summary>
    public PacketDataRatingReward m_RATE_REWARD_FREE_COIN;
}
