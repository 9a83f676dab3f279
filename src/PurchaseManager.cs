/*
 * Answers purchase questions locally: whether ObscuredPrefs records a product as bought, and what
 * a board costs.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using CodeStage.AntiCheat.ObscuredTypes;

namespace lanvarex
{
	public class PurchaseManager
	{
		public PurchaseManager()
		{
			
		}
		
		public bool Validate( string productId )
		{
			
			int validated = ObscuredPrefs.GetInt( "IAP_" + productId, 0 );
			
			if( validated == 1 )
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Only HD and MERICA are priced at 10. Any other name keeps the initial value.
		/// </summary>
		public int BoardCost( string product )
		{
			int cost = 999999999;
			
			if( product == "HD" )
			{
				cost = 10;
			}
			else if( product == "MERICA" )
			{
				cost = 10;
			}
			
			return cost;
		}
	}
}
