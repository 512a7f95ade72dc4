// Stand-in for PayBuild's PayBuildPayManage (the bridge to the store's billing SDK; no store here): every
// order stays UNPAID. Pay records the order and never calls back, so no purchase is ever granted.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PayBuild
{
    public class PayBuildPayManage
    {
        /// <summary>An order sent to the billing SDK and not paid.</summary>
        public class Order
        {
            public int id;
            public Action<object> callback;
        }

        private static PayBuildPayManage instance;

        public static PayBuildPayManage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PayBuildPayManage();
                }
                return instance;
            }
        }

        /// <summary>The orders sent so far that were never paid, oldest first.</summary>
        public readonly List<Order> unpaidOrders = new List<Order>();

        /// <summary>Sends a purchase of the product id; the callback would run once the store reports it paid.</summary>
        public void Pay(int id, Action<object> callback)
        {
            unpaidOrders.Add(new Order { id = id, callback = callback });
            Debug.Log("[pay] order " + id + " sent, unpaid");
        }

        /// <summary>
        /// TEST ONLY: completes the oldest unpaid order of that id as if the store had reported it paid,
        /// and calls its callback. Nothing in the game, the host or any setting calls this.
        /// Returns false when there is no such order.
        /// </summary>
        public bool CompleteOrderForTest(int id)
        {
            Order order = unpaidOrders.Find(o => o.id == id);
            if (order == null) return false;
            unpaidOrders.Remove(order);
            order.callback(id);
            return true;
        }
    }
}
