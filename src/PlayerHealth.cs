using UnityEngine;
using UnityEngine.UI;

public class PlayerHealth : MonoBehaviour
{
	public float animal_health;// here animal_health means shield strenth means health ot the character
	public float armorhealth;
	private bool player_die;
	private bool isArmorActive;

	public Image slider;
	public Image armorSlider;

	public enum enemyType
	{
		character,
		tank
	}

	public enemyType selectedType;

	void Awake()
	{
		isArmorActive = false;
		// The armor bar stays empty until resetArmorHealth is called.
		armorSlider.fillAmount = 0;
		Singleton<GameController>.Instance.playerHealth = this;
	}

	public void resetPlayerHealth ()
	{
		if (player_die)
		{
			player_die = false;
		}
		slider.color = Color.green;
		slider.fillAmount = 1.0f;
		animal_health = 100;
	}

	public void resetArmorHealth() {
		isArmorActive = true;

		armorSlider.color = Color.green;
		armorSlider.fillAmount = 1.0f;
		armorhealth = 100;
	}

	void Start ()
	{
		player_die = false;
		animal_health = 100;
		isArmorActive = false;
	}


	void Update ()
	{

	}


	public void DamagePlayer (float damageValue, bool via_tank)
	{
		// Armor takes the whole hit, and leftover damage never reaches health; health is only hit
		// once armor is inactive.
		if (isArmorActive)
		{
			if (via_tank)
			{
				// Tank damage to a character is a fixed 20, ignoring damageValue.
				if (selectedType.Equals(enemyType.character))
				{
					armorhealth = armorhealth - 20;
				}
				else if (selectedType.Equals(enemyType.tank))
				{
					armorhealth = armorhealth - damageValue;
				}

			}
			else // if direct attack
			{
				armorhealth = armorhealth - damageValue;
			}
			
			// Armor 35 gives a fill of 0.35.
			armorSlider.fillAmount = armorhealth / 100;
			
			// if greater than zero then change color acc. to the health.
			if (armorhealth >= 0) {
				
				// if between 40 and 50 -- color becomes yellow
				if (armorhealth >= 40 && armorhealth <= 50) {
					armorSlider.color = Color.yellow;
				}
				
				// if between 0 and 20 -- color becomes red
				if (armorhealth <= 20) {
					armorSlider.color = Color.red;
				}
			}
			
			// if armor health has been reduced to zero then deactivate the armor.
			if (armorhealth <= 0)
			{
				isArmorActive = false;
			}
		}
		else if (!isArmorActive)
		{
			if (via_tank)
			{
				if (selectedType.Equals(enemyType.character))
				{
					animal_health = animal_health - 20;
				}
				else if (selectedType.Equals(enemyType.tank))
				{
					animal_health = animal_health - damageValue;
				}
				
			}
			else // if direct attack
			{
				animal_health = animal_health - damageValue;
			}
			
			slider.fillAmount = animal_health / 100;
			
			// if greater than zero then change color acc. to the health.
			if (animal_health >= 0)
			{
				
				// if between 40 and 50 -- color becomes yellow
				if (animal_health >= 40 && animal_health <= 50)
				{
					slider.color = Color.yellow;
				}
				
				// if between 0 and 20 -- color becomes red
				if (animal_health <= 20)
				{
					slider.color = Color.red;
					// Plays on every hit while health is between 0 and 20.
					Singleton<GameController>.Instance.sounds.playerHealthRuduce();
				}
			}
			
			// if shield health has been reduced to zero then go to game fail section.
			if (animal_health <= 0)
			{
				// Opens the failed window only once, until resetPlayerHealth clears player_die.
				if (player_die)
				{
					return;
				}

				Singleton<GameController>.Instance.ref_sceneController.LevelFailedWindow();
				player_die = true;
			}
		}
	}
}
