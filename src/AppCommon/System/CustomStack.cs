using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Seldalia.AppCommon.System
{
    /// <summary>
    /// 拡張List ジェネリック対応 Stack
    /// </summary>
    public class CustomStack<T> : List<T>
    {
        /// <summary>
        /// 取り出し
        /// </summary>
        /// <returns>取り出したアイテム</returns>
        public T Pop()
        {
            // 末尾データ
            T item = this.Last();

            // 末尾要素削除
            this.RemoveAt(this.Count - 1);

            // Pop on an empty stack throws from Last rather than returning a default.
            return item;
        }

        /// <summary>
        /// 格納
        /// </summary>
        /// <param name="pushItem">入れるアイテム</param>
        public void Push(T pushItem)
        {
            // 末尾データ
            this.Add(pushItem);
        }
    }
}
