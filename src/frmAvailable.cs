 /*
  * Two-member enum: frmEnterName is 0 and frmEnterScore is 1.
  */
 using UnityEngine;

public enum frmAvailable{
	frmEnterName, frmEnterScore
}
