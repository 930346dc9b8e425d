/*
 * Moves this marker to the current target of a submission and keeps an arrow pointed at it. On
 * SUBMISSION_WAS_SET, Navigator hides everything if the submission has no finish; otherwise it
 * collects the checkpoints and starts at checkpoint 0 or at the finish. Each CHECKPOINT_ENTERED
 * moves the marker to the checkpoint with the next index, or to the finish when no checkpoint has
 * that index. The arrow is hidden while an object tagged tagToDeactivate is inside the marker's
 * sphere trigger.
 */
using UnityEngine;
using System.Collections;
[RequireComponent(typeof(SphereCollider))]
public class TaskController : MonoBehaviour {
	public Transform arrow;
	public string tagToDeactivate = "Player";
	int currentMission;
	Vector3 startPosition;
	Transform finishPosition;
	Checkpoint[] checkpoints;
	int nextCheckpointIndex;


	void Start()
	{
		Subscribe ();
	}

	public void OnDestroy()
	{
		Unsubscribe ();
	}

	void OnTriggerEnter(Collider col)
	{
		if (!col.CompareTag (tagToDeactivate))
			return;
		arrow.gameObject.SetActive (false);
	}

	void OnTriggerExit(Collider col)
	{
		if (!col.CompareTag (tagToDeactivate))
			return;
		arrow.gameObject.SetActive (true);
	}

	void OnDrawGizmos()
	{
		Gizmos.color = new Color (1f, 0f, 0f, 0.5f);
		Gizmos.DrawSphere (transform.position, 10);
	}

	void Subscribe()
	{
		Messenger<int>.AddListener ("CHECKPOINT_ENTERED", OnCheckpointEnter);
		Messenger<int>.AddListener ("SUBMISSION_WAS_SET", OnSubmissionSet);
	}

	void Unsubscribe()
	{
		Messenger<int>.RemoveListener ("CHECKPOINT_ENTERED", OnCheckpointEnter);
		Messenger<int>.RemoveListener ("SUBMISSION_WAS_SET", OnSubmissionSet);
	}

	void OnCheckpointEnter(int checkpointIndex)
	{
		// Checkpoints are matched by their checkpointIndex value rather than by array position, so
		// the order returned by FindObjectsOfType does not matter.
		nextCheckpointIndex = checkpointIndex + 1;

		FindNextChekpoint ();
	}

	void FindNextChekpoint()
	{
		for (int i = 0; i < checkpoints.Length; i++) {
			if (checkpoints [i].checkpointIndex == nextCheckpointIndex) {
				transform.position = checkpoints [i].transform.position;
				return;
			}
		}
		transform.position = finishPosition.position;

	}

	void OnSubmissionSet(int submissionCurrentIndex)
	{
		Navigator(Controllers.Instance.Missions.submissionCurrent);
	}

	public void Navigator(SubMission currentMission)
	{
		
		if (currentMission.positionFinish == null) {
			Activate (false);
			return;
		}
		Activate (true);
		checkpoints = FindObjectsOfType<Checkpoint> ();
		finishPosition = currentMission.positionFinish;
		nextCheckpointIndex = 0;
		if (checkpoints != null && checkpoints.Length > 0) {
			FindNextChekpoint ();
	    } 
		else
		{
			transform.position = finishPosition.position;
		}
		StartCoroutine (CrUpdateArrow());
	}

	void Activate(bool enable)
	{
		gameObject.SetActive (enable);
		GetComponent<SphereCollider> ().enabled = enable;
		arrow.gameObject.SetActive (enable);
	}

	IEnumerator CrUpdateArrow()
	{
		while (true) {
			arrow.LookAt (transform);
			Vector3 tmpVect3 = arrow.eulerAngles;
			// After LookAt only the pitch is replaced, chosen by whether the camera is above the
			// arrow.
			tmpVect3.x = Camera.main.transform.position.y > arrow.position.y ? 60 : 100;
			arrow.eulerAngles = tmpVect3;
			yield return null;

		}

	}
}
