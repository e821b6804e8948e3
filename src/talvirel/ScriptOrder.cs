/*
 * Attribute that stores one integer order given to its constructor.
 */
using System;

namespace talvirel {
	public class ScriptOrder : Attribute {
		public int order;
		public ScriptOrder(int order) {
			this.order = order;
		}
	}
}
