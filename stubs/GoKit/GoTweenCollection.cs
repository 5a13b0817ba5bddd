// GoKit stand-in: chains (items one after another) and flows (items at insert times) with their loop config.
using System;
using System.Collections.Generic;

public class GoTweenCollectionConfig
{
	internal int iterations = 1;
	internal GoLoopType loopType = GoLoopType.RestartFromBeginning;
	internal Action<AbstractGoTween> onCompleteHandler;

	// -1 iterations loops forever.
	public GoTweenCollectionConfig setIterations(int iterations, GoLoopType loopType = GoLoopType.RestartFromBeginning)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenCollectionConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}
}

public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	class Item
	{
		public float start;
		public AbstractGoTween tween;
		public bool doneForward, doneBackward;
		public float end { get { return start + tween.totalDuration; } }
	}

	readonly List<Item> _items = new List<Item>();
	float _previous;
	int _direction;

	protected AbstractGoTweenCollection(GoTweenCollectionConfig config)
	{
		if (config == null) config = new GoTweenCollectionConfig();
		iterations = config.iterations == 0 ? 1 : config.iterations;
		loopType = config.loopType;
		addOnCompleteHandler(config.onCompleteHandler);
	}

	protected void addItem(int index, float start, AbstractGoTween tween)
	{
		if (tween == null) throw new ArgumentNullException("tween");
		if (tween.iterations < 0) throw new ArgumentException("an endless tween cannot be part of a chain or flow");
		// The collection owns the tween from now on; Go never steps it by itself.
		Go.unregister(tween);
		tween.isChild = true;
		var item = new Item { start = start, tween = tween };
		_items.Insert(index, item);
		duration = Math.Max(duration, item.end);
	}

	protected int indexAfter(float start)
	{
		int index = _items.Count;
		while (index > 0 && _items[index - 1].start > start) index--;
		return index;
	}

	internal override bool hasTarget(object target)
	{
		foreach (var item in _items)
			if (item.tween.hasTarget(target)) return true;
		return false;
	}

	protected override void evaluate(float t)
	{
		int direction = t > _previous ? 1 : t < _previous ? -1 : (_direction == 0 ? 1 : 0);
		if (direction == 0) return;
		if (direction != _direction)
		{
			foreach (var item in _items)
			{
				if (direction > 0) item.doneForward = false;
				else item.doneBackward = false;
			}
			_direction = direction;
		}
		_previous = t;
		if (direction > 0)
		{
			// Forward: every item reached so far is brought up to t; a passed item lands on its end once.
			for (int i = 0; i < _items.Count; i++)
			{
				var item = _items[i];
				if (item.doneForward || item.start > t) continue;
				item.tween.goTo(Math.Min(t - item.start, item.tween.totalDuration));
				if (t >= item.end)
				{
					item.doneForward = true;
					item.tween.fireComplete();
				}
			}
		}
		else
		{
			// Backward (ping-pong): the same from the last item to the first, landing on start values.
			for (int i = _items.Count - 1; i >= 0; i--)
			{
				var item = _items[i];
				if (item.doneBackward || item.end < t) continue;
				item.tween.goTo(Math.Max(t - item.start, 0f));
				if (t <= item.start) item.doneBackward = true;
			}
		}
	}

	protected override void rewindValues()
	{
		for (int i = _items.Count - 1; i >= 0; i--) _items[i].tween.rewind();
		_previous = 0f;
		_direction = 0;
	}
}

public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain(GoTweenCollectionConfig config = null) : base(config) { }

	public GoTweenChain append(AbstractGoTween tween)
	{
		addItem(indexAfter(duration), duration, tween);
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		duration += Math.Max(0f, delay);
		return this;
	}
}

public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow(GoTweenCollectionConfig config = null) : base(config) { }

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		addItem(indexAfter(startTime), Math.Max(0f, startTime), tween);
		return this;
	}
}
