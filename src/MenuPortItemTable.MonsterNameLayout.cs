using UnityEngine;

public partial class MenuPortItemTable
{
	/// <summary>
	/// Codes 4 and 5 of the monster-name menu: where its plates and marks go, from what each plate's
	/// ReceiveParameters stored.
	/// </summary>
	public class MonsterNameLayout
	{
		public MonsterNamePlate[] list;
		public MonsterMarkList mlist;

		/// <summary>
		/// Code 4: a nonzero code places the shown plates, in plate order: centred over their
		/// characters (x kept within MONSTER_SIDE_LIMIT of the centre, so the plate stays on the
		/// screen) at m_nameYpos, and lifted by MONSTER_NAME_UP_SIZE for each plate placed before it
		/// that its box (m_name) would overlap. Code 0 hides every plate.
		/// </summary>
		public void PlacePlates(short code)
		{
			for (int i = 0; i < list.Length; i++) {
				MonsterNamePlate plate = list[i];
				if (code == 0) {
					plate.m_fname.gameObject.SetActiveRecursively(false);
					continue;
				}
				if (!plate.m_fname.gameObject.active) {
					continue;
				}
				Vector3 pos = new Vector3(Mathf.Clamp(plate.m_center.x, -MONSTER_SIDE_LIMIT, MONSTER_SIDE_LIMIT), 0, plate.m_nameYpos);
				for (int j = 0; j < i; j++) {
					Vector3 other = list[j].m_name.center;
					if (list[j].m_fname.gameObject.active && Mathf.Abs(other.x - pos.x) < plate.m_name.size.x && Mathf.Abs(other.z - pos.z) < plate.m_name.size.z) {
						pos.z += MONSTER_NAME_UP_SIZE;
					}
				}
				plate.m_name.center = pos;
				pos.y = plate.m_fname.transform.position.y;
				plate.m_fname.transform.position = pos;
			}
		}

		/// <summary>
		/// Code 5: clears the marks; a nonzero code then puts one mark for each shown plate, in the
		/// plate's colour, under the plate's centre.
		/// </summary>
		public void PlaceMarks(short code)
		{
			mlist.Reset();
			if (code == 0) {
				return;
			}
			foreach (MonsterNamePlate plate in list) {
				if (plate.m_fname.gameObject.active) {
					mlist.SetMark(plate.m_id, plate.m_center.x);
				}
			}
		}
	}
}
