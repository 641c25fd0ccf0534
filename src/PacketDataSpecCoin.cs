/*
 * Coin pack spec row in which price and rate are floats and the other six fields are integers.
 */
using System;

[Serializable]
public class PacketDataSpecCoin
{	
    public int coin;
    public int lid;
    public int mark;
    public float price;
    public float rate;
    public int view;
    public int secret_sale_add;
    public int coin_shop_add;
}
