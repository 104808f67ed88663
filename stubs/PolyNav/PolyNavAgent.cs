// Stand-in for the PolyNav 2D navigation package: an agent that walks the map's paths, plus this game's punch and stun fields.
using UnityEngine;

namespace PolyNav
{
	public class PolyNavAgent : MonoBehaviour
	{
		public float maxSpeed = 3.5f;
		// Pace set by Accost; BackToWalking restores the speed it had before.
		public float chaseSpeed = 6f;

		public SpriteRenderer s;
		public GameObject deadington;

		public int attacking;
		public float punchTime;
		public float paunchCooldown = 1f;
		public int damage;
		public float gettingHit;

		public event System.Action OnDestinationReached;
		public event System.Action OnDestinationInvalid;

		public Vector2 movingDirection { get; private set; }

		const float ArriveDistance = 0.01f;
		const float PunchRange = 6f;

		Vector2[] path;
		int nextPoint;
		bool invalidPending;
		bool chasing;
		float walkSpeed;
		Rigidbody2D body;

		Rigidbody2D Body
		{
			get
			{
				if (body == null)
					body = GetComponent<Rigidbody2D>();
				return body;
			}
		}

		bool Busy => attacking != 0 || damage != 0 || gettingHit < 0;

		public void SetDestination(Vector2 goal)
		{
			Vector2 position = transform.position;
			Vector2[] found = null;
			PolyNav2D map = PolyNav2D.current;
			if (map != null)
				map.FindPath(position, goal, result => found = result);
			else
				found = new Vector2[] { position, goal };

			if (found == null || found.Length == 0)
			{
				path = null;
				invalidPending = true;
				return;
			}
			invalidPending = false;
			path = found;
			nextPoint = 0;
		}

		public void Accost()
		{
			if (!chasing)
			{
				walkSpeed = maxSpeed;
				chasing = true;
			}
			maxSpeed = chaseSpeed;
		}

		public void BackToWalking()
		{
			if (chasing)
			{
				maxSpeed = walkSpeed;
				chasing = false;
			}
		}

		void Update()
		{
			if (invalidPending)
			{
				// Reported here, not inside SetDestination, so a handler that sets a new goal cannot recurse.
				invalidPending = false;
				if (OnDestinationInvalid != null)
					OnDestinationInvalid();
			}

			if (attacking != 0)
				Punch();

			if (Body != null)
				return;

			if (Busy)
			{
				movingDirection = Vector2.zero;
				return;
			}
			float dt = Time.deltaTime;
			Vector2 velocity = Steer(transform.position, dt);
			movingDirection = velocity.normalized;
			Vector3 p = transform.position;
			transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
		}

		void FixedUpdate()
		{
			if (damage != 0 || gettingHit < 0)
			{
				gettingHit += 1;
				if (gettingHit >= 0)
				{
					gettingHit = 0;
					damage = 0;
				}
			}

			Rigidbody2D rb = Body;
			if (rb == null)
				return;

			Vector2 velocity = Busy ? Vector2.zero : Steer(transform.position, Time.fixedDeltaTime);
			movingDirection = velocity.normalized;
			rb.velocity = velocity;
		}

		void Punch()
		{
			movingDirection = Vector2.zero;
			if (Body != null)
				Body.velocity = Vector2.zero;
			Vector3 bear = RudeBear.Pos();
			if (Vector2.Distance(bear, transform.position) <= PunchRange)
				RudeBear.TakeDamage(0.5f, transform.position.x < bear.x);
			punchTime = Time.time;
			attacking = 0;
		}

		// Velocity toward the next corner for a step of dt, slowing so it lands on the corner
		// instead of passing it. Zero when there is no path or it has just arrived.
		Vector2 Steer(Vector2 position, float dt)
		{
			while (path != null)
			{
				Vector2 toPoint = path[nextPoint] - position;
				float distance = toPoint.magnitude;
				if (distance > ArriveDistance)
				{
					float speed = dt > 0 ? Mathf.Min(maxSpeed, distance / dt) : maxSpeed;
					return toPoint * (speed / distance);
				}
				nextPoint++;
				if (nextPoint >= path.Length)
				{
					path = null;
					if (OnDestinationReached != null)
						OnDestinationReached();
					// A new goal set by a handler starts on the next step.
					return Vector2.zero;
				}
			}
			return Vector2.zero;
		}
	}
}
