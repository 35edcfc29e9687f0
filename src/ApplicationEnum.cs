using UnityEngine;

public class ApplicationEnum{
	
}
