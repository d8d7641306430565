							/*
							 * Numbers the menu items and a set of title ids, both as plain int
							 * enums.
							 */
							namespace menu
							{
								public enum ITEM : int
								{
									Home = 0,
									Battle,
									Explore,
									Knight,
									Friend,
									Shop,
									Gacha,
									/// <summary>
									/// sizeof_ITEM follows Gacha (6), so it is 7, the item count;
									/// None is also set to 7, so both names share one value and
									/// ToString on 7 may return either.
									/// </summary>
									sizeof_ITEM,
									None = 7
								}
								/// <summary>
								/// Values are explicit and out of order, grouped in tens such as 30
								/// and 31 or 50 to 52; None is 0 and the default, and these numbers
								/// are independent of ITEM, where Home is 0 rather than 20.
								/// </summary>
								public enum Title : int
								{
									MainStory_RecollectionPlay = 31,
									SubStory = 40,
									AreaSelect_Normal = 50,
									StageSelect_Normal = 51,
									FloorSelect_Normal = 52,
									BattleSelectDeck = 56,
									BattleSelectParty = 57,
									TeamSelectEnemyDiff = 61,
									CardExpfusion = 70,
									CardEvofusion = 80,
									CardSell = 90,
									TeamLobbyFriendSearch = 101,
									Friend_List = 110,
									Friend_Notice = 111,
									CardCL = 120,
									Deck = 130,
									DeckEdit = 131,
									Shop_Item = 141,
									PresentBox = 150,
									PresentLog = 151,
									ItemInventory = 160,
									ExplorePreparation_Result = 170,
									TeamBtFameBonus = 171,
									Menu = 10,
									Home = 20,
									MainStory = 30,
									TeamSelectEnemy = 60,
									Profile = 180,
									Mission = 190,
									None = 0
								}
							}
