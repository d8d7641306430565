							/*
							 * Lists the codes used around fusion: error kinds, effect steps,
							 * result kinds and warnings.
							 */
							namespace fusion
							{
								public enum ErrorType : int
								{
									None = 0,
									NoMoney,
									NoBase,
									NoMaterial,
									NoLvMax,
									MaterialNotCondition,
									MaterialLock,
									UseMaterial,
									SameEvolutionCard,
									LessTenType
								}
								/// <summary>
								/// Steps take the values 0 to 6 in declaration order, with Ended as
								/// 6.
								/// </summary>
								public enum FusionEffectStep : int
								{
									Fusion = 0,
									Success,
									LevelUp,
									Result,
									ResultStatus,
									ShowCardDetail,
									Ended
								}
								/// <summary>
								/// Starts at 1 with no zero member, so default(FusionResultType) is
								/// 0 and matches neither Exp nor Evolution.
								/// </summary>
								public enum FusionResultType : int
								{
									Exp = 1,
									Evolution
								}
								public enum WarningType : int
								{
									None = 0,
									Rarity,
									Level,
									OverFame,
									UseDeck
								}
							}
