							/*
							 * Defines item error codes; this ErrorType shares its name with
							 * fusion.ErrorType, so code importing both namespaces must qualify it.
							 */
							namespace item
							{
								public enum ErrorType : int
								{
									None = 0,
									BpMax,
									ApMax,
									NotHave
								}
							}
