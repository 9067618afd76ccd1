/*
 * Keeps a stack of NavLayer objects in a list whose last entry is the current layer. Pushing sends
 * OnPop(true) to the old top and OnPush(false) to the new one. Popping sends OnPop(false) to the
 * removed layer and OnPush(true) to the one uncovered, so a layer can tell a fresh show from a
 * return.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Utils
{

	/// <summary>
	/// this is a navigation controller that handles a stack of layers
	/// </summary>
	public class NavHandler : MonoBehaviour
	{	
		public NavLayer current { get { return _current; } }
		/// <summary>
		/// Gives -1 when the stack is empty.
		/// </summary>
		public int currentIndex { get { return _navigation.Count -1; } }
		
		[SerializeField] NavLayer _initialLayer;
		[SerializeField] bool _isTheInitialState;

		NavLayer _current;
		List<NavLayer> _navigation = new List<NavLayer>();

		protected virtual void Start() {
			if(null != _initialLayer) {
				_current = _initialLayer;
				_navigation.Add(_current);

				// When the initial layer is marked as already shown, it is only recorded and is
				// not sent OnPush.
				if(false==_isTheInitialState)
					_current.OnPush(this, false);
			}
		}
		
		
		/// <summary>
		/// Only empties the list: _current keeps its old layer and gets no OnPop.
		/// </summary>
		public void Clear() {
			_navigation.Clear();
		}
		
		public void Push(GameObject layer) {
			Push(layer.GetComponent<NavLayer>());
		}
		
		public void Push(NavLayer group) {
			// A layer already on the stack is ignored without a warning, so each layer appears
			// once.
			if(null == group || _navigation.Contains(group)) {
				if(null == group)
					Debug.LogWarning("the NavLayer Object is invalid.");
				return;
			}
			
			if(null != _current)
				_current.OnPop(true);
			
			_current = group;
			
			_navigation.Add(_current);
			
			_current.OnPush(this, false);
		}

		public void PopOrPushTo( NavLayer layer ) {
			if ( _navigation.Contains( layer ) ) {
				PopTo( layer );
			}
			else {
				Push( layer );
			}
		}
		
		public void PushCurrentChild( int idx = 0 ) {	
			Push(_current.GetChildLayer(idx));
		}
		
		public void PopAll() {
			// Each Pop(0) sends OnPush(true) to the uncovered layer before that layer is popped in
			// turn.
			while(_navigation.Count > 0)
				Pop(0);
		}
		
		public void PopTo(NavLayer layer) {
			// If the layer is not on the stack, every layer is popped and _current ends as null.
			while(_navigation.Count > 0) {
				// POP
				if(_current != layer) {
					_current.OnPop(false);
					
					if(_navigation.Remove(_current)) {
						int size = _navigation.Count;	
						if(size > 0)
							_current = _navigation[size-1];
						else
							_current = null;
					}
				}	
				// !POP! -> With Callback!
				else {
					current.OnPush(this, true);
					break;
				}
			}
		}
		
		public void PopTo(string layerName) {
			while(_navigation.Count > 0) {
				// POP
				if(_current.name != layerName) {
					_current.OnPop(false);
					
					if(_navigation.Remove(_current)) {
						int size = _navigation.Count;	
						if(size > 0)
							_current = _navigation[size-1];
						else
							_current = null;
					}
				}	
				// !POP! -> With Callback!
				else {
					current.OnPush(this, true);
					break;
				}
			}
		}
		
		/// <summary>
		/// Pops the current view from the stack
		/// </summary>
		/// <param name='leave'>
		/// the minimum amount of items that the stack must leave
		/// </param>
		public void Pop(int leave=0) {
			// With leave = 1 and two layers, one pop runs; with one layer, nothing happens.
			if(_navigation.Count <= leave)
				return;
			
			_current.OnPop(false);
			if(_navigation.Remove(_current) ) {
				int size = _navigation.Count;	
				if(size > 0) {
					_current = _navigation[size-1];
					_current.OnPush(this, true);
				}
				else
					_current = null;
			}
		}
	}
}
