/// <summary>
/// The game's fixed data. Arrays read with one index keep one length and order: track names and
/// prices follow environmentToUse, car names and prices follow the car ids 0 to 43.
/// </summary>
public class CentralConstants {

	public static string[] ENCOURAGING_TEXTS = { "Awesome!", "Keep going!", "Great driving!", "You're on fire!", "Unstoppable!" };

	public static string[] ENVIRONMENT_NAMES = { "Desert", "Snow", "Forest" };
	public static int[] ENVIRONMENT_PRICES = { 0, 1000, 2000 };

	public static string[] CARS_NAMES = {
		"Car 1", "Car 2", "Car 3", "Car 4", "Car 5", "Car 6", "Car 7", "Car 8", "Car 9", "Car 10", "Car 11",
		"Car 12", "Car 13", "Car 14", "Car 15", "Car 16", "Car 17", "Car 18", "Car 19", "Car 20", "Car 21", "Car 22",
		"Car 23", "Car 24", "Car 25", "Car 26", "Car 27", "Car 28", "Car 29", "Car 30", "Car 31", "Car 32", "Car 33",
		"Car 34", "Car 35", "Car 36", "Car 37", "Car 38", "Car 39", "Car 40", "Car 41", "Car 42", "Car 43", "Car 44"
	};
	public static int[] CARS_PRICES = {
		0, 500, 500, 500, 500, 500, 500, 500, 500, 500, 500,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 2000,
		2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 2000, 5000, 5000,
		5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000
	};
}
