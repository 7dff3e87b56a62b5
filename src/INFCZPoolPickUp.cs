/*
 * A pool object for pickups that calls the pickup's MyReset after the base deposit.
 */
using UnityEngine;

public class INFCZPoolPickUp : INFPoolObject {

	INFCZPickup pickUp;

	public override void Deposit(bool killed) {
		base.Deposit(killed);
		myReset();
	}

	private void myReset() {
		if(!pickUp) {
			pickUp = GetComponent<INFCZPickup>();
		}
		
		pickUp.MyReset();
	}
}
