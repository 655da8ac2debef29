namespace SolsaVex {
	/// <summary>
	/// Base for states that hold a T owner; all hooks do nothing unless overridden.
	/// </summary>
	public class FSMState<T> {

		// Entity
		protected T entity = default(T);

		/// <summary>
		/// 状態の名称
		/// </summary>
		public string stateName;

		/// <summary>
		/// オーナのインスタンスと登録
		/// </summary>
		public void RegisterEntity(T entity)
		{
			// Must be called before any hook that uses entity, or it stays default(T).
			this.entity = entity;
		}
		
		/// <summary>
		/// 状態が開始される
		/// </summary>
		public virtual void OnStart()
		{
		}
		
		/// <summary>
		/// 状態が実行された場合に起動する
		/// </summary>
		public virtual void OnUpdate()
		{
		}
		
		/// <summary>
		/// 状態が終了する
		/// </summary>
		public virtual void OnDestroy()
		{
		}

		/// <summary>
		/// Raises the click event.
		/// </summary>
		public virtual void OnClick(string click_object)
		{
			
		}
		
	}
}
