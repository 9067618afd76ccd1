/*
 * Holds fields for listing contacts on top of NPDisabledFeatureDemo: row height, column width,
 * contact data, contact pictures, a scroll view and a cap of 50 rendered contacts. It adds no
 * methods.
 */
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	using NPBinding = VoxelBusters.NativePlugins.NPBinding;

	public class AddressBookDemo : NPDisabledFeatureDemo
	{
        #region Fields

		private float						m_eachRowHeight		= 150f;
		private float						m_eachColumnWidth;				
		private AddressBookContact[]		m_contactsInfo;
		private Texture[]					m_contactPictures;
		private GUIScrollView				m_contactsScrollView;
		private int							m_maxContactsToRender	= 50;

        #endregion
	}
}
