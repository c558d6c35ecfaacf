/*
 * Checks an 8-character redemption code against a checksum, derives a card number from it and
 * records that number once per profile in a comma-separated preference list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ValidateCode : MonoBehaviour
{
	public UILabel textLabel;
	public MessageBox messageBox;
		
	void OnClick () {
		string digitalCode = textLabel.text;
		bool valid = true;
		
		// Check code length, it has to be 8 characters
		if(digitalCode.Length != 8) {
			valid = false;
		} else {
			// Check if all chars are letters or digits
			foreach(char element in digitalCode) {
				if(!char.IsLetterOrDigit(element)) {
					valid = false;
				}
			}
		}
		
		if(valid) {
			int[] codeNums = numbersFromCode(digitalCode);

			// The first six values are summed with weights; adding 29 times the seventh and taking
			// the result mod 61 must give the eighth. "0000001t" passes, since the total is 29 and
			// 't' maps to 29.
			int kwadSum = 11 * codeNums[0] + 31 * codeNums[1] + 13 * codeNums[2] + 23 * codeNums[3] + 7 * codeNums[4] + 17 * codeNums[5];
			int cubSum = kwadSum + 29 * codeNums[6];
			
			if(cubSum % 61 != codeNums[7]) {
				valid = false;
			} else {
				// For that example this is 1 + (0 mod 62) = 1; results range from 0 to 62, since
				// anything above 62 loses 62.
				int cardNumber = codeNums[6] + kwadSum % 62;
				if(cardNumber > 62)
					cardNumber -= 62;

				Debug.Log("Card Number is " + cardNumber);
				
				string[] UnlockedCodeStrings = PlayerPrefs.GetString(FirstVars.currentProfile + "UnlockedDigitalCodes", string.Empty).Split(new char[]{','});
				List<int> UnlockedCodes = new List<int>();
				foreach(string element in UnlockedCodeStrings) {
					if(element != string.Empty) {
						UnlockedCodes.Add(int.Parse(element));
					}
				}
				
				if(UnlockedCodes.Contains(cardNumber)) {
					messageBox.ShowMessage(1035, MessageBoxType.SIMPLE); // Code already used
				} else {
					UnlockedCodes.Add(cardNumber);
					// The list is saved sorted and without spaces, such as "1,5,12", and is parsed
					// back the same way next time.
					UnlockedCodes.Sort();
					string AnUnlockedCodesWeCanSave = string.Empty;
					foreach(int element in UnlockedCodes) {
						if(AnUnlockedCodesWeCanSave != string.Empty) {
							AnUnlockedCodesWeCanSave += ",";
						}
						AnUnlockedCodesWeCanSave += element;
					}
					PlayerPrefs.SetString(FirstVars.currentProfile + "UnlockedDigitalCodes", AnUnlockedCodesWeCanSave);
					messageBox.ShowMessage(1036,MessageBoxType.SIMPLE); // Code redeemed
				}
			}
		}
		// Every failed check, whether length, character or checksum, reaches this single message.
		if(!valid) {
			messageBox.ShowMessage(1034,MessageBoxType.SIMPLE); // Code invalid
		}
		
	}

	// Function to convert the digital code
	private int[] numbersFromCode(string code) {
		byte[] asciCode = System.Text.Encoding.ASCII.GetBytes(code);
		int[] nums = new int[asciCode.Length];

		for(int i = 0; i < asciCode.Length; i++) {
			// '0' to '9' become 0 to 9, 'a' to 'z' become 10 to 35 and 'A' to 'Z' become 36 to 61;
			// 't' (116), for instance, gives 29.
			nums[i] = asciCode[i];
			// Map digits, lower and upper case letters to 0..61
			if(nums[i] >= 97)
				nums[i] += -87;
			else if(nums[i] >= 65)
				nums[i] += -29;
			else if(nums[i] >= 48)
				nums[i] -= 48;
		}

		return nums;
	}
}
